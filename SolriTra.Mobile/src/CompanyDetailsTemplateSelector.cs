/*
 * Picks the row template for the company detail list from each row view model's CellType, so each
 * cell type is drawn with its matching template property.
 */
using Albevo.Mobile.Domain;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// The data template selector for the company details page
    /// </summary>
    public class CompanyDetailsTemplateSelector : IDataTemplateSelector
    {
        public CompanyDetailsTemplateSelector()
        {
        }

        /// <summary>
        /// Templates are assigned from outside through these setters; the empty constructor sets
        /// none of them.
        /// </summary>
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate DescriptionTemplate { get; set; }
        public DataTemplate IconCircleImageCellTemplate { get; set; }
        public DataTemplate IconShapeCellTemplate { get; set; }
        public DataTemplate IconImageCellTemplate { get; set; }
        public DataTemplate CallToActionTemplate { get; set; }
        public DataTemplate FeedCellTemplate { get; set; }
        public DataTemplate TextCellTemplate { get; set; }

        /// <summary>
        /// Items that are not list cell view models get null. Known cell types map one to one onto
        /// the template properties, and any other type falls back to DescriptionTemplate; a
        /// template property that was never set also yields null.
        /// </summary>
        public DataTemplate SelectTemplate(object view, object dataItem)
        {
            var itemViewModel = dataItem as BaseDynamicListViewCellViewModel;

            if (itemViewModel == null)
                return null;

            switch (itemViewModel.CellType)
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
                default:
                    return DescriptionTemplate;
            }
        }
    }
}
