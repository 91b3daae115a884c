/*
 * Page model for the messages tabs that only sets the title.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class MessagesTabbedPageViewModel : BasePageViewModel
	{
		public MessagesTabbedPageViewModel()
		{
			Title = "Messages";
		}
	}
}
