/*
 * Message holding an item and a target object, both supplied through the constructor.
 */
namespace SolriTra.Mobile
{
	public class ScrollToItemMessage
	{
		public ScrollToItemMessage (object item, object target)
		{
			Item = item;
			Target = target;
		}

		public object Item { get; set; }

		public object Target { get; set; }
	}
}
