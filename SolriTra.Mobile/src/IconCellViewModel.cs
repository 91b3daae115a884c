/*
 * Cell view model for list rows that show an icon with a title and an optional subtitle. The
 * constructor sets the cell type and resets the colors and flags to their defaults. Init then
 * fills in the text and loads the icon as a file image. The properties backed by Set raise change
 * notifications. The plain auto-properties do not, so changing them after binding does not update
 * the view.
 */
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{

    public class IconCellViewModel : BaseDynamicListViewCellViewModel
    {
        string detailDisclosureImage;
        bool callToActionEnabled;
        RelayCommand<object> itemSelectedCommand;

        public IconCellViewModel(ViewModelCommonServices services)
            : base(services)
        {
            CellType = CellTypes.IconImage;
            IconBackgroundColor = default(Color);
            DetailDisclosureImageBackgroundColor = default(Color);
            DetailDisclosureEnabled = false;
            CallToActionEnabled = false;
        }
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string Icon { get; set; }

        public ImageSource ImageSource { get; set; }

        public bool SubtitleEnabled { get; set; }

        public Color IconBackgroundColor { get; set; }

        public Color DetailDisclosureImageBackgroundColor { get; set; }

        public bool DetailDisclosureEnabled { get; set; }

        public string DetailDisclosureImage {
            get { return detailDisclosureImage; }
            set { Set(() => DetailDisclosureImage, ref detailDisclosureImage, value); }
        }

        public bool CallToActionEnabled {
            get { return callToActionEnabled; }
            set { Set(() => CallToActionEnabled, ref callToActionEnabled, value); }
        }

        /// <summary>
        /// Unlike the subclasses that lazily build their own command, this one stays null until
        /// something assigns it.
        /// </summary>
        public override RelayCommand<object> ItemSelectedCommand {
            get { return itemSelectedCommand; }
            set { Set(() => ItemSelectedCommand, ref itemSelectedCommand, value); }
        }

        bool _remoteImage;

        public bool RemoteImage {
            get { return _remoteImage; }
            set { Set(() => RemoteImage, ref _remoteImage, value); }
        }

        string _defaulResource;

        public string DefaultResource {
            get { return _defaulResource; }
            set { Set(() => DefaultResource, ref _defaulResource, value); }
        }

        public void Init(string title, string subtitle, string icon)
        {
            Title = title;
            Subtitle = subtitle;
            // The subtitle shows only when it has visible characters. Null, empty or
            // whitespace-only text turns it off.
            SubtitleEnabled = !string.IsNullOrWhiteSpace(subtitle);
            Icon = icon;
            // The icon name is read as a local file resource, so Init needs an image file name
            // such as "document_link".
            ImageSource = ImageSource.FromFile(Icon);
        }
    }
}
