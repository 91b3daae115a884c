/*
 * View model for the company title row: the constructor marks it as a Title cell so the template
 * selector draws it with HeaderTemplate, and Init fills in the name, level and logo URL.
 */
using Albevo.Mobile.Bindables;

namespace SolriTra.Mobile
{
    public class CompanyTitleCellViewModel : BaseDynamicListViewCellViewModel
    {
        public CompanyTitleCellViewModel(ViewModelCommonServices services) : base(services)
        {
            CellType = CellTypes.Title;
        }

        public string Name { get; set; }
        public string Level { get; set; }
        public string Logo { get; set; }

        public void Init(string name, string level, string logo)
        {
            Name = name;
            Level = level;
            Logo = logo;
        }
    }
}
