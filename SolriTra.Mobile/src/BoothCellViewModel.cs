using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// An exhibitor's booth; Coordinates is the booth's place on its expo map.
    /// </summary>
    public class BoothCellViewModel : IconCellViewModel
    {
        public BoothCellViewModel(ViewModelCommonServices services) : base(services)
        {
            IconBackgroundColor = Colors.DefaultLinkButton;
        }

        public Point Coordinates { get; set; }

        public void Init(string title, string subtitle, string icon, Point coordinates)
        {
            Init(title, subtitle, icon);
            Coordinates = coordinates;
        }
    }
}
