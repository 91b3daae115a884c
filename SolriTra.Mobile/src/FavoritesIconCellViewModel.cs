/*
 * Icon cell view model whose disclosure image serves as a favorite toggle. Init sets the starting
 * state, and tapping the disclosure flips IsFavorited and swaps the image between the selected and
 * locked icons.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class FavoritesIconCellViewModel : IconCellViewModel
    {
        private bool isFavorited;

        public FavoritesIconCellViewModel(ViewModelCommonServices services) : base(services)
        {
            DetailDisclosureEnabled = true;
            DetailDisclosureImageBackgroundColor = Colors.HighlightApplicationColor;
        }

        public bool IsFavorited
        {
            get { return isFavorited; }

            set { Set(() => IsFavorited, ref isFavorited, value); }
        }

        
        public void Init(string title, string subTitle, string icon, bool isFavorited)
        {
            Init(title, subTitle, icon);
            IsFavorited = isFavorited;
            // The image has to be set together with the flag, because changing IsFavorited does
            // not update it.
            DetailDisclosureImage = IsFavorited ? "fav_selected" : "fav_hero_locked";
        }

        public void ToggleItemFavoritied()
        {
            IsFavorited = !IsFavorited;
            DetailDisclosureImage = IsFavorited ? "fav_selected" : "fav_hero_locked";
        }

        private RelayCommand detailDisclosureTappedCommand;
        /// <summary>
        /// Created on first read to toggle the favorite; a value given to the setter replaces it
        /// and raises a change notification.
        /// </summary>
        public RelayCommand DetailDisclosureTappedCommand
        {
            get
            {
                return detailDisclosureTappedCommand ?? (detailDisclosureTappedCommand = new RelayCommand(ToggleItemFavoritied));
            }

            set { Set(() => DetailDisclosureTappedCommand, ref detailDisclosureTappedCommand, value); }
        }
    }
}
