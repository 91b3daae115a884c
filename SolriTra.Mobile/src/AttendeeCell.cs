/*
 * Circle-image icon cell whose empty Init override skips IconCell's layout.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class AttendeeCell : IconCircleImageCell
	{
		public AttendeeCell()
		{
		}

		protected override void Init() { }
	}
}
