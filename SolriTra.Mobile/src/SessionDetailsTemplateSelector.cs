/*
 * Picks the row template for a session detail list from each cell view model's CellType, using the
 * template properties the view sets; rows that are not cell view models get no template.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SessionDetailsTemplateSelector : IDataTemplateSelector
    {
        public SessionDetailsTemplateSelector()
        {
        }

        /// <summary>
        /// All eight are plain settable properties with no defaults, so each must be assigned
        /// before the list renders rows of that type.
        /// </summary>
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate DescriptionTemplate { get; set; }
        public DataTemplate IconCircleImageCellTemplate { get; set; }
        public DataTemplate IconShapeCellTemplate { get; set; }
        public DataTemplate IconImageCellTemplate { get; set; }
        public DataTemplate CallToActionTemplate { get; set; }
        public DataTemplate FeedCellTemplate { get; set; }
        public DataTemplate TextCellTemplate { get; set; }

        public DataTemplate SelectTemplate(object view, object dataItem)
        {
            var item = dataItem as BaseDynamicListViewCellViewModel;
            if (item == null)
                return null;
            switch (item.CellType)
            {
                case CellTypes.Title:
                    return HeaderTemplate;
                case CellTypes.Description:
                    return DescriptionTemplate;
                case CellTypes.IconImage:
                    return IconImageCellTemplate;
                case CellTypes.IconShape:
                    return IconShapeCellTemplate;
                case CellTypes.IconCircleImage:
                    return IconCircleImageCellTemplate;
                case CellTypes.CallToAction:
                    return CallToActionTemplate;
                case CellTypes.Feed:
                    return FeedCellTemplate;
                case CellTypes.Text:
                    return TextCellTemplate;
                // Any cell type without its own case falls back to the description template; a
                // template property left unset yields null for its cell type.
                default:
                    return DescriptionTemplate;
            }
        }
    }
}
