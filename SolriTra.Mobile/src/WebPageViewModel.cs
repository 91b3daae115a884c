/*
 * Backs a page that shows web content chosen by a content code. SetData copies the item's code,
 * source kind and title, then starts loading. The resulting URL or HTML is published through
 * WebViewSource for the view to bind, and DoneCommand leaves the page.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class WebPageViewModel : BasePageViewModel
    {
        readonly ProgramMediator ProgramMediator;

        public WebPageViewModel(ViewModelCommonServices services, ProgramMediator programMediator)
            : base(services)
        {
            this.ProgramMediator = programMediator;
        }

        public string ContentCode { get; set; }
        public Framework.WebViewContentSource Source { get; set; }

        public WebViewSource WebViewSource { get { return this.webViewSource; } set { this.Set(() => WebViewSource, ref this.webViewSource, value); } } WebViewSource webViewSource;

        public RelayCommand DoneCommand { get { return this.doneCommand ?? (this.doneCommand = new RelayCommand(() => NavigationService.GoBack())); } } RelayCommand doneCommand;

        public void SetData(WebViewItem item)
        {
            this.ContentCode = item.ContentCode;
            this.Source = item.Source;
            this.Title = item.Title;

            // Because init is async void, SetData returns before any HTML content arrives.
            // WebViewSource raises change notification when it is finally set.
            this.init();
        }

        async void init()
        {
            try
            {
                // The source kind decides where content comes from: a URL from configuration for
                // local, fetched HTML for the HTML kind, and a URL from constants for remote. Any
                // other value leaves WebViewSource unchanged.
                switch (this.Source)
                {
                    case Framework.WebViewContentSource.WebViewSourceLocal:
                        var url = this.ProgramMediator.GetWebViewUrlFromConfiguration(this.ContentCode);
                        // A blank URL here, or null HTML below, leaves the previous WebViewSource
                        // in place instead of loading an empty page.
                        if (!string.IsNullOrWhiteSpace(url))
                        {
                            this.WebViewSource = new UrlWebViewSource { Url = url };
                        }
                        break;

                    case Framework.WebViewContentSource.WebViewSourceHtml:
                        var content = await this.ProgramMediator.GetHtmlContentForTypeCode(this.ContentCode);
                        if (content.Html != null)
                        {
                            this.WebViewSource = new HtmlWebViewSource { Html = content.Html };
                        }
                        break;

                    case Framework.WebViewContentSource.WebViewSourceRemote:
                        var remoteUrl = this.ProgramMediator.GetWebViewUrlFromConstants(this.ContentCode);
                        if (!string.IsNullOrWhiteSpace(remoteUrl))
                        {
                            this.WebViewSource = new UrlWebViewSource { Url = remoteUrl };
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the lookups or the await go to the shared handler. Because init
                // is async void, there is no caller that could catch them.
                HandleException(ex);
            }


        }
    }
}
