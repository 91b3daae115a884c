/*
 * Shows an expo map page built either from a map item or from a map parameter's company. Each
 * constructor loads the XAML, binds an ExpoPageViewModel and passes it the item or the company.
 * Only the company path subscribes to ScrollToCoordinatesMessage, which moves the nested scroll
 * views to a booth.
 */
using Albevo.Mobile.Domain;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Utility;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.ExpoPage.xaml", "ExpoPage.xaml", typeof(SolriTra.Mobile.ExpoPage))]

namespace SolriTra.Mobile
{
	public class ExpoPage : ContentPage
	{
		ScrollView yScroll;
		ScrollView xScroll;

		public ExpoPage(ExpoMapItem mapItem)
		{
			this.InitializeComponent();

			var viewModel = ViewModelBinder.BindViewModel<ExpoPageViewModel>(this, mapItem.Name);

			viewModel.Init(mapItem);
		}

        public ExpoPage (MapParameter mapParam)
        {
            // This must run before the registration, so xScroll and yScroll are set when
            // ScrollMapToBooth is first called.
            InitializeComponent();

            // Only scroll messages tokened with this company's Id reach this page.
            Messenger.Default.Register<ScrollToCoordinatesMessage>(this, mapParam.Company.Id, ScrollMapToBooth);

            var viewModel = ViewModelBinder.BindViewModel<ExpoPageViewModel>(this, true);

            viewModel.Init(mapParam.Company);
        }
     

        /// <summary>
        /// Neither ScrollToAsync call is awaited, so both axes animate at the same time.
        /// </summary>
        public void ScrollMapToBooth(ScrollToCoordinatesMessage scrollMsg)
        {
           // Horizontal and vertical scrolling are split over two nested views, so each gets its
           // own axis.
           xScroll.ScrollToAsync(scrollMsg.Coordinates.X, 0, true);
           yScroll.ScrollToAsync(0, scrollMsg.Coordinates.Y, true);
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(ExpoPage));
            yScroll = this.FindByName<ScrollView>("yScroll");
            xScroll = this.FindByName<ScrollView>("xScroll");
        }
    }
}
