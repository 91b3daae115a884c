/*
 * Puts the platform's navigation, dialog and settings services into the shared container, then
 * registers the two app-wide types; call it before any view model is resolved.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;

namespace SolriTra.Mobile
{
    public static class Bootstrap
    {
        public static void Run(INavigationService nav, IExtendedDialogService dialog, ISettings settings)
        {
            if (!SimpleIoc.Default.IsRegistered<INavigationService>()) {
                SimpleIoc.Default.Register (() => nav);
            }

            if (!SimpleIoc.Default.IsRegistered<IDialogService>()) {
                // The explicit type argument registers the dialog under IDialogService; the next
                // registration then adds the same object under IExtendedDialogService.
                SimpleIoc.Default.Register<IDialogService> (() => dialog);
            }

            if (!SimpleIoc.Default.IsRegistered<IExtendedDialogService>()) {
                SimpleIoc.Default.Register (() => dialog);
            }

            if (!SimpleIoc.Default.IsRegistered<ISettings>()) {
                SimpleIoc.Default.Register (() => settings);
            }
						
            SimpleIoc.Default.Register<ViewModelCommonServices>();
            SimpleIoc.Default.Register<AppHub>();
		}
	}
}
