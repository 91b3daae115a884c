/*
 * A list cell for one company: Init sets the name as title, "Booth X" as subtitle and the tag
 * icon, then stores the company's Id and sets the icon's background color.
 */
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public class ExhibitorsCellViewModel : IconCellViewModel
	{
        public ExhibitorsCellViewModel(ViewModelCommonServices services) : base(services)
		{
			DefaultResource = "tag_mask.png";
		}

        public System.Guid CompanyId
        {
	        get;
	        set;
        }


		public void Init(Company company)
		{
			Init(company.Name, $"Booth {company.Booth}", "tag_mask.png");
		    CompanyId = company.Id;
            IconBackgroundColor = Colors.HighlightApplicationColor;

		}
	}
}
