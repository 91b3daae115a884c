/*
 * Gives list section headers their height from the item's cell type; it supplies no header
 * template itself.
 */
using Xamarin.Forms;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight;

namespace SolriTra.Mobile
{
    public class SessionDetailsListSectionHeaderTemplateSelector : IDataTemplateSelector
    {
        public SessionDetailsListSectionHeaderTemplateSelector()
        {
        }

        #region IDataTemplateSelector implementation

        public DataTemplate SelectTemplate(object view, object dataItem)
        {
            return null;
        }

        #endregion

        public double GetHeightForView(object dataItem)
        {
            var item = dataItem as BaseDynamicListViewCellViewModel;
            if (item == null)
                return 0;
            
            switch (item.CellType)
            {
                // Items whose CellType is the enum's default value get no header height; every
                // other cell type gets 35, and items that are not cell view models get 0.
                case default(CellTypes):
                    return 0;
                default:
                    return 35;
            }

        }
    }
}
