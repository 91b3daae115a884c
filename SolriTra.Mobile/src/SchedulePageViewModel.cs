
/*
 * Page view model that only sets its title to "Agenda Builder".
 */
namespace SolriTra.Mobile
{
	public class SchedulePageViewModel : BasePageViewModel
	{
		public SchedulePageViewModel ()
		{
			Title = "Agenda Builder";

		}
	}
}
