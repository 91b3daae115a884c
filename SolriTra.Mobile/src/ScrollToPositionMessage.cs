/*
 * Message carrying a target, item and group, a Xamarin.Forms ScrollToPosition and an animate flag.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class ScrollToPositionMessage
	{
		public object Target { get; set; }

		public object Item { get; set; }

		public object Group { get; set; }

		public ScrollToPosition Position { get; set; }

		public bool Animate { get; set; }
	}
}
