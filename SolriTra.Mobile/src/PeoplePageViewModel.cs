
/*
 * Page view model that adds nothing beyond its base class.
 */
namespace SolriTra.Mobile
{
	public class PeoplePageViewModel : BasePageViewModel
	{
		public PeoplePageViewModel (ViewModelCommonServices services) : base(services)
		{
		}
	}
}
