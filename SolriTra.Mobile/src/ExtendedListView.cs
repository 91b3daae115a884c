/*
 * A ListView that forwards each tapped item to a bindable ItemTappedCommand, so a view model can
 * handle taps through a binding rather than an event handler.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class ExtendedListView : ListView
    {
        public ExtendedListView()
        {
            ItemTapped += ExtendedListView_ItemTapped;
        }

        public ICommand ItemTappedCommand
        {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set { SetValue(ItemTappedCommandProperty, value); }
        }

        /// <summary>
        /// OneWay: the control reads the view model's command.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty =
          BindableProperty.Create<ExtendedListView, ICommand>(bp => bp.ItemTappedCommand, default(ICommand), BindingMode.OneWay);

        private void ExtendedListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while no command is bound. The tapped item becomes the command
            // parameter, and AsyncRelayCommand<T> later casts it to T.
            if (ItemTappedCommand != null)
            {
                ItemTappedCommand.Execute(e.Item);
            }
        }
    }
}
