/*
 * Loads the page's XAML, binds a WebPageViewModel to it, then passes the given WebViewItem to that
 * model's SetData.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage(WebViewItem webViewItem)
        {
            InitializeComponent();

            WebPageViewModel vm = ViewModelBinder.BindViewModel<WebPageViewModel>(this, true);
            vm.SetData(webViewItem);
        }
    }
}
