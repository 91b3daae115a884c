/*
 * Adds the screen state that page view models share on top of BaseViewModel. It holds a busy flag,
 * a title, a subtitle and an icon that notify bound views when they change, plus a search command
 * and a hookup to data-load messages. A subclass calls RegisterForDataLoad for each data type it
 * needs and overrides OnDataLoaded to receive that data.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using Albevo.Mobile.Domain.State;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;


namespace SolriTra.Mobile
{
	public class BasePageViewModel : BaseViewModel
	{
		private bool isBusy;
		private string title = string.Empty;
		private string subTitle = string.Empty;
		private string icon;
        private AsyncRelayCommand<SearchPageType> searchCommand;

        public BasePageViewModel()
        {
        }

        public BasePageViewModel(ViewModelCommonServices services) 
            : base(services)
        {
        }

        /// <summary>
        /// Main controller for loading activity indicator. If true, will show load
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            // Set raises PropertyChanged only when the new value differs, so assigning the same
            // value again does not refresh the view.
            set { this.Set(() => IsBusy, ref isBusy, value); }
        }

        /// <summary>
        /// The main title displayed on screen
        /// </summary>
        public string Title
        {
            get { return title; }
            set { this.Set(() => Title, ref title, value); }
        }

        /// <summary>
        /// Subtitle displayed on screen
        /// </summary>
        public string Subtitle
        {
            get { return subTitle; }
            set { this.Set(() => Subtitle, ref subTitle, value); }
        }

        /// <summary>
        /// Icon to be loaded in control
        /// </summary>
        /// <value>The icon.</value>
        public string Icon
        {
            get { return icon; }
            set { this.Set(() => Icon, ref icon, value); }
        }

        public AsyncRelayCommand<SearchPageType> SearchCommand
        {
            get
            {
                // The command is built on first read and then reused; its parameter is passed
                // through as the navigation parameter for the page key.
                return searchCommand ?? (searchCommand = new AsyncRelayCommand<SearchPageType>(searchType => NavigationService.NavigateTo("SearchPage", searchType)));
            }
        }

        protected void RegisterForDataLoad<TData>() {
            // The token is the type's short Name, so only messages sent with that same token reach
            // OnDataLoaded; for example, Topic data must be sent with the token "Topic".
            Messenger.Default.Register<DataLoadMessage<TData>>(this, typeof(TData).Name, OnDataLoaded);
        }

        public virtual void OnDataLoaded<TData>(DataLoadMessage<TData> dataLoadMsg) {
        }
	}
}
