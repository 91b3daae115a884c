/*
 * Bundles the logger, reporter, dialog service, navigation service and app state proxy that view
 * models receive as one constructor argument; each is set only here, as the setters are private.
 */
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Utility;

namespace SolriTra.Mobile
{
	public class ViewModelCommonServices
	{
        public AppStateProxy AppStateProxy { get; private set; }
        public ILogUtility Log { get; private set; }
        public IReportUtility Reporter { get; private set; }
        public IExtendedDialogService DialogService { get; private set; }
        public INavigationService NavigationService { get; private set; }

        public ViewModelCommonServices(ILogUtility logger, IReportUtility reporter, IExtendedDialogService dialogService, INavigationService navService, AppStateProxy appStateProxy)
		{
			Log = logger;
			Reporter = reporter;
			DialogService = dialogService;
			NavigationService = navService;
            AppStateProxy = appStateProxy;
		}

	}
}
