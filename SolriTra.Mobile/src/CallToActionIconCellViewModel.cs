/*
 * Icon cell view model whose call-to-action starts enabled; subclasses such as
 * LocationCellViewModel override the virtual CallToActionCommand.
 */
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class CallToActionIconCellViewModel : IconCellViewModel
    {
        public CallToActionIconCellViewModel(ViewModelCommonServices services) : base(services)
        {
            CallToActionEnabled = true;
        }

        public virtual RelayCommand CallToActionCommand { get; set; }
    }
}
