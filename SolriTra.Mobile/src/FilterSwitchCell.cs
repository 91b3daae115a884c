/*
 * Switch cell that broadcasts a FilterToggledMessage each time its switch is toggled, carrying the
 * new value and the cell's FilterCellViewModel.
 */
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class FilterSwitchCell : ViewCell
    {
        public FilterSwitchCell()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is attached on appearing and removed on disappearing, so only cells on
            // screen publish messages.
            FilterSwitch.Toggled += FilterSwitchToggled;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            FilterSwitch.Toggled -= FilterSwitchToggled;
        }

        private void FilterSwitchToggled(object sender, ToggledEventArgs e)
        {
            Messenger.Default.Send(new FilterToggledMessage { Value = e.Value, FilterCellViewModel = BindingContext as FilterCellViewModel });
        }
    }
}
