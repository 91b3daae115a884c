/*
 * Base view model for dynamic list rows: a cell type tag, a selection command and the parameter
 * passed with it.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public class BaseDynamicListViewCellViewModel : BaseViewModel
    {
        public CellTypes CellType;

        public BaseDynamicListViewCellViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        /// <summary>
        /// Virtual so subclasses can supply their own command; the description cell returns its
        /// expand command here.
        /// </summary>
        public virtual RelayCommand<object> ItemSelectedCommand { get; set; }

        public virtual object ItemSelectedCommandParameter { get; set; }
    }
}
