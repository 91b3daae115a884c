/*
 * Builds view models for settings table cells: an icon cell that keeps a content code and the
 * WebViewItem looked up from it, and a switch cell that holds a settings key, title, optional
 * description and toggle state. Each is created through its constructor and then filled by one
 * Init call; the switch cell's properties go through Set.
 */
using SolriTra.Mobile.Framework;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SettingsIconCellViewModel : IconCellViewModel
    {
        /// <summary>
        /// Public fields rather than properties, so assigning them raises no change notification.
        /// </summary>
        public WebViewItem WebViewItem;
        public string HtmlContentCode;

        public SettingsIconCellViewModel(ViewModelCommonServices services) : base(services)
        {

            // Fixed at construction; Init leaves the background color unchanged.
            IconBackgroundColor = Colors.DefaultLinkButton;
        }

		/// <summary>
		/// The content code is used to look up the WebViewItem and is also kept for tap routing.
		/// </summary>
		public void Init(string htmlContentCode,string title, string icon,WebViewContentSource source)
        {
            // Title and icon go to the base Init, with null as its second argument.
            Init(title, null, icon);

			HtmlContentCode = htmlContentCode;

			// Looked up once per Init; a later change to HtmlContentCode does not refresh
			// WebViewItem.
			WebViewItem = SolriTra.Mobile.WebViewItem.GetWebViewItemForHtmlContentType(htmlContentCode,source);
        }
    }

    public class SettingsSwitchCellViewModel : BaseViewModel
    {
        public string SettingsKey { get; set; }

        string text;

        public string Text
        {
            get { return this.text; }
            set
            {
                Set(() => Text, ref text, value);
            }
        }

        string description;

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                Set(() => Description, ref description, value);
            }
        }

        bool descriptionVisible;

        public bool DescriptionVisible
        {
            get
            {
                return this.descriptionVisible;
            }
            set
            {
                Set(() => DescriptionVisible, ref descriptionVisible, value);
            }
        }

        bool isToggled;

        public bool IsToggled
        {
            get
            {
                return this.isToggled;
            }
            set
            {
                Set(() => IsToggled, ref isToggled, value);
            }
        }

        public SettingsSwitchCellViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        /// <summary>
        /// The description shows only when it is not blank. The key names the ISettings value that
        /// the switch represents.
        /// </summary>
        public void Init(string key, string title, bool state, string description = null)
        {
            SettingsKey = key;
            Text = title;
            Description = description;
            // Derived from the value just stored, so whitespace-only text counts as blank: "  "
            // hides the description. Setting Description later does not update this flag.
            DescriptionVisible = !string.IsNullOrWhiteSpace(Description);
            IsToggled = state;
        }
    }
}
