/*
 * Base for view models: it reads logging, reporting, dialog, navigation and app-state services
 * from one ViewModelCommonServices object given at construction, and adds a cached navigate
 * command, exception handling, analytics helpers and background work. All instances share one
 * OperationQueue built in the static constructor, so background work from every view model
 * competes for the same four concurrent slots. Navigation runs OnNavigating, then
 * NavigationService.NavigateTo, then OnNavigated, letting subclasses hook either side.
 */
using System;
using Albevo.Mobile.Utility;
using Albevo.Mobile.Proxies;
using GalaSoft.MvvmLight;
using Punchclock;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    public class BaseViewModel : ViewModelBase
    {
        protected static OperationQueue BackgroundQueue;

        static BaseViewModel()
        {
            BackgroundQueue = new OperationQueue(4);
        }

        readonly ViewModelCommonServices CommonServices;

        /// <summary>
        /// Leaves CommonServices null, so every service property below dereferences null; instances
        /// built this way must not read them.
        /// </summary>
        public BaseViewModel() { }

        public BaseViewModel(ViewModelCommonServices services) 
        {
            CommonServices = services;
        }

        public ILogUtility Log { get { return CommonServices.Log; } }
        public IReportUtility Reporter { get { return CommonServices.Reporter; } }
        public IExtendedDialogService DialogService { get { return CommonServices.DialogService; } }
        public INavigationService NavigationService { get { return CommonServices.NavigationService; } }
        public AppStateProxy AppStateProxy { get { return CommonServices.AppStateProxy; } }

        AsyncRelayCommand<string> navigateCommand;
        public AsyncRelayCommand<string> NavigateCommand
        {
            get
            {
                // Created on first read and then reused. OnNavigated runs as soon as NavigateTo
                // hands back its task, before that task finishes, because the result is returned
                // without being awaited.
                return navigateCommand ?? (navigateCommand = new AsyncRelayCommand<string>(pageKey =>
                {
                    OnNavigating(pageKey);
                    
                    var result = NavigationService.NavigateTo(pageKey);
                    
                    OnNavigated(pageKey);

                    return result;
                }));
            }
        }

        protected virtual void OnNavigating(string pageKey)
        {

        }

        protected virtual void OnNavigated(string pageKey)
        {

        }

        protected virtual void HandleException(Exception e)
        {
            HandleException(e, false);
        }

        /// <summary>
        /// Handles an exception simply by displaying it as an alert box
        /// </summary>
        protected virtual void HandleException(Exception e, bool displayError)
        {
            try
            {
                // Only SolriTraFrameworkException messages are shown to the user; others get a
                // generic text.
                if(displayError)
                {
                    DialogService.ShowMessageBox(ExceptionMessageFormatter(e), "Error");
                }

                //Log Exceptions anyway
                if (Log != null)
                {
                    // Logging happens whether or not a dialog was shown. The catch below swallows
                    // any failure from the dialog or the logger, so handling an exception never
                    // throws a new one.
                    Log.Error(e, "An uncaught exception occurred.");
                }
            }
            catch (Exception)
            {
                // logger should not throw exception
            }
        }

        private static string ExceptionMessageFormatter(Exception ex)
        {
            // The type test also matches subclasses of SolriTraFrameworkException.
            if (ex is SolriTraFrameworkException)
            {
                return ex.Message;
            }
            //normal exceptions should not have message in alert
            return "An unhandled error has occured";
        }

        public void LogView(string name)
        {
            Reporter.ScreenView(name, false, false, 0, null);
        }

        public void LogEvent(string category, string action, string label)
        {
            Reporter.Event(category, action, label, 0, false, false);
        }

        protected Task EnqueueBackgroundTask(Func<Task> func, AsyncPriority priority = AsyncPriority.Low)
        {
            // The returned task completes when func's task does, after func has waited for a slot
            // in the shared queue.
            return BackgroundQueue.Enqueue((int)priority, func);
        }

        protected Task<T> EnqueueBackgroundTask<T>(Func<Task<T>> func, AsyncPriority priority = AsyncPriority.Low)
        {
            return BackgroundQueue.Enqueue<T>((int)priority, func);
        }
    }
}
