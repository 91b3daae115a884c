/*
 * Builds the modal page that lists all values of one category. The page binds to the
 * AttributeListPageViewModel it receives: its title, the rows and the Done button all read that
 * view model, so the page does no loading of its own.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Modal list of every value of one category (key "AttributeListPage").
    /// </summary>
    public class AttributeListPage : ContentPage
    {
        public AttributeListPage(AttributeListPageViewModel viewModel)
        {
            BindingContext = viewModel;
            this.SetBinding(TitleProperty, nameof(viewModel.Title));

            // Every row is a plain TextCell, so each item in DataSource must expose a Text
            // property, as TextCellViewModel does.
            var list = new ListView { ItemTemplate = new DataTemplate(typeof(TextCell)) };
            list.ItemTemplate.SetBinding(TextCell.TextProperty, nameof(TextCellViewModel.Text));
            list.SetBinding(ListView.ItemsSourceProperty, nameof(viewModel.DataSource));
            Content = list;

            // The Done button's command comes from the view model, which is how this modal page is
            // closed.
            var done = new ToolbarItem { Text = "Done" };
            done.SetBinding(ToolbarItem.CommandProperty, nameof(viewModel.DoneCommand));
            ToolbarItems.Add(done);
        }
    }
}
