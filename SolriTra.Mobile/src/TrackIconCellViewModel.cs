/*
 * Icon cell view model with the icon-shape cell type, showing just a title over a chosen
 * background color.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class TrackIconCellViewModel : IconCellViewModel
    {

		public TrackIconCellViewModel(ViewModelCommonServices services)
			: base(services)
        {

			CellType = CellTypes.IconShape;


        }

        public void Init(string title, Color iconBackgroundColor)
        {



            // The subtitle and icon are passed as null.
            Init(title, null, null);

            IconBackgroundColor = iconBackgroundColor;
        }
    }
}
