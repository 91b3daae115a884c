/*
 * Icon cell view model that turns on a detail disclosure image with the highlight color and picks
 * that image from a disclosure type. Callers use the typed Init, which first runs the base
 * three-argument Init for title, subtitle and icon.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public class DetailDisclosureCellViewModel : IconCellViewModel
    {

        public DetailDisclosureCellViewModel(ViewModelCommonServices services) : base(services)
        {
            DetailDisclosureEnabled = true;
            DetailDisclosureImageBackgroundColor = Colors.HighlightApplicationColor;
        }


        public virtual RelayCommand DetailDisclosureTappedCommand { get; set; }
        public void Init(string title, string subtitle, string icon, DetailDisclosureTypes type)
        {
            Init(title, subtitle, icon);
            // Both listed types map to the same image, and any other value leaves the image as it
            // was.
            switch (type)
            {
                case DetailDisclosureTypes.People:
                    DetailDisclosureImage = "new_conversation_mask";
                    break;
                case DetailDisclosureTypes.Places:
                    DetailDisclosureImage = "new_conversation_mask";
                    break;
            }
        }


    }
}
