/*
 * A navigation page that colours its bar and exposes a bindable SubTitle taken from the shown
 * page's BindingContext. Whenever CurrentPage changes, it unhooks the outgoing container's
 * PropertyChanged handler, adopts the new page's BindingContext and rebinds SubTitle to that
 * object's Subtitle property. When the shown page is itself a page container, it follows that
 * container's inner page instead, and repeats this whenever the container reports a new
 * CurrentPage.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SolriTraNavigationPage : NavigationPage
    {
        public static readonly BindableProperty SubTitleProperty =
        BindableProperty.Create<SolriTraNavigationPage, string>(p => p.SubTitle, default(string));

        public SolriTraNavigationPage(Page root)
            : base (root)
        {
            BarBackgroundColor = Colors.PrimaryApplicationColor;
            BarTextColor = Colors.H1White;
        }

        public string SubTitle {
            get { return (string)GetValue (SubTitleProperty); }
            set { SetValue (SubTitleProperty, value); }
        }

        protected override void OnPropertyChanging (string propertyName = null)
        {
            base.OnPropertyChanging (propertyName);

            // This runs before CurrentPage is replaced, so CurrentPage is still the outgoing page.
            // The handler is only attached to containers, so only containers are unhooked, and a
            // replaced container can no longer overwrite this page's BindingContext.
            if (propertyName == NavigationPage.CurrentPageProperty.PropertyName && CurrentPage is IPageContainer<Page>)
            {
                CurrentPage.PropertyChanged -= Page_PropertyChanged;
            }
        }

        protected override void OnPropertyChanged (string propertyName = null)
        {
            base.OnPropertyChanged (propertyName);

            if (propertyName == NavigationPage.CurrentPageProperty.PropertyName && CurrentPage != null)
            {
                NavigationPage.SetTitleIcon (CurrentPage, null);

                // If a container has no inner page yet, the previous BindingContext stays until
                // Page_PropertyChanged reports one.
                if (CurrentPage is IPageContainer<Page>) {
                    var page = CurrentPage as IPageContainer<Page>;

                    CurrentPage.PropertyChanged += Page_PropertyChanged;
                    if (page.CurrentPage != null) {
                        BindingContext = page.CurrentPage.BindingContext;
                    }
                } else {
                    BindingContext = CurrentPage.BindingContext;
                }

                // The path resolves against the BindingContext that was just set, so SubTitle
                // follows the adopted object's Subtitle.
                this.SetBinding (SubTitleProperty, "Subtitle");
            }
        }

        void Page_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage") {
                var container = CurrentPage as IPageContainer<Page>;
                // With no inner page, the previous BindingContext and SubTitle binding are kept.
                if (container != null && container.CurrentPage != null) {
                    BindingContext = container.CurrentPage.BindingContext;
                    this.SetBinding (SubTitleProperty, "Subtitle");
                }
            }
        }
    }
}
