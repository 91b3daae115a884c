using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class DynamicListView : ExtendedListView
    {
        public DynamicListView()
        {
            // Each row starts as an empty wrapper cell and gets its real layout once its data is
            // set.
            this.ItemTemplate = new DataTemplate(GetHookedCell);
        }

        public static readonly BindableProperty TemplateSelectorProperty =
        BindableProperty.Create<DynamicListView, IDataTemplateSelector>(p => p.TemplateSelector, default(IDataTemplateSelector));

        public IDataTemplateSelector TemplateSelector
        {
            get { return (IDataTemplateSelector)GetValue(TemplateSelectorProperty); }
            set { SetValue(TemplateSelectorProperty, value); }
        }

        // create a new instance of a wrapper cell and hook into the BindingContextChanged event
        Cell GetHookedCell()
        {
            var cell = new ViewCell();
            cell.BindingContextChanged += OnBindingContextChanged;
            return cell;
        }

        // when the BindingContext is set we can locate the appropriate data template and set the view
        void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            var cell = (ViewCell)sender;

            // With no selector set, rows stay empty.
            if (TemplateSelector != null)
            {
                var dataTemplate = TemplateSelector.SelectTemplate(cell, cell.BindingContext);
                // The chosen template must create a ViewCell. Only its View is kept; the created
                // cell itself is dropped. With no template the cell is left as it is.
                if (dataTemplate != null)
                    cell.View = ((ViewCell)dataTemplate.CreateContent()).View;
            }
        }
    }
}
