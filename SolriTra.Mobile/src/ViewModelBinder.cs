/*
 * Resolves view models from the SimpleIoc container and, in the BindViewModel extensions, makes
 * them a view's BindingContext. Each method registers the type on first use, so any concrete view
 * model can be resolved without setup elsewhere. When the view model implements the hooks, the
 * binding methods call OnBeforeBind before the context is set and OnAfterBind after it.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using Xamarin.Forms;
using CommonServiceLocator;

namespace SolriTra.Mobile
{
	public static class ViewModelBinder
	{
		public static TViewModel BindViewModel<TViewModel>(this BindableObject bindable, bool refresh = false, bool updateAppPropVM = false, bool useCleanupWrapper = false) where TViewModel : ViewModelBase
		{
			if (!SimpleIoc.Default.IsRegistered<TViewModel>())
			{
					SimpleIoc.Default.Register<TViewModel>();
			}
		    TViewModel viewModel;
            // With refresh false, every caller shares one cached instance per type, which keeps
            // its state between pages; true builds a fresh instance that the container does not
            // keep.
            if (refresh)
            {
                viewModel = SimpleIoc.Default.GetInstanceWithoutCaching<TViewModel>();
            }
            else
            {
                viewModel = SimpleIoc.Default.GetInstance<TViewModel>();
            }
		    if (viewModel is INotifyBeforeBind)
		    {
                ((INotifyBeforeBind)viewModel).OnBeforeBind();
		    }
            // Setting the context makes the view read its bindings, so OnBeforeBind must come
            // first to prepare the state the view reads, and OnAfterBind runs once the bindings
            // exist.
            bindable.BindingContext = viewModel;
            if (viewModel is INotifyAfterBind)
            {
                ((INotifyAfterBind)viewModel).OnAfterBind();
            }
			return viewModel;
		}


        public static TViewModel BindViewModel<TViewModel>(this BindableObject bindable, string key) where TViewModel : ViewModelBase
	    {
            if (!SimpleIoc.Default.IsRegistered<TViewModel>())
            {
                SimpleIoc.Default.Register<TViewModel>();
            }
            // Each distinct key gets its own cached instance and a repeated key returns the same
            // one; this lookup goes through the common service locator rather than SimpleIoc
            // directly.
            TViewModel viewModel = ServiceLocator.Current.GetInstance<TViewModel>(key);
            if (viewModel is INotifyBeforeBind)
            {
                ((INotifyBeforeBind)viewModel).OnBeforeBind();
            }
            bindable.BindingContext = viewModel;
            if (viewModel is INotifyAfterBind)
            {
                ((INotifyAfterBind)viewModel).OnAfterBind();
            }
            return viewModel;
	    }

        /// <summary>
        /// Same resolution as BindViewModel without touching any BindableObject, except that a new
        /// instance is the default: list builders call it once per row. isCacheable, isModal and
        /// useCleanupWrapper (and BindViewModel's updateAppPropVM, useCleanupWrapper) change nothing.
        /// </summary>
        public static TViewModel GetViewModel<TViewModel>(bool refresh = true, bool isCacheable = false, bool isModal = false, bool useCleanupWrapper = false) where TViewModel : ViewModelBase
        {
            if (!SimpleIoc.Default.IsRegistered<TViewModel>())
            {
                SimpleIoc.Default.Register<TViewModel>();
            }
            TViewModel viewModel;
            if (refresh)
            {
                viewModel = SimpleIoc.Default.GetInstanceWithoutCaching<TViewModel>();
            }
            else
            {
                viewModel = SimpleIoc.Default.GetInstance<TViewModel>();
            }
            return viewModel;
        }

	    public static TViewModel GetViewModelByKey<TViewModel>(string key) where TViewModel : ViewModelBase
	    {
            if (!SimpleIoc.Default.IsRegistered<TViewModel>())
            {
                SimpleIoc.Default.Register<TViewModel>();
            }
            // The same keyed lookup, without binding or hooks, taken straight from SimpleIoc.
            return SimpleIoc.Default.GetInstance<TViewModel>(key);
        }
	}
}
