/*
 * A list cell whose layout comes only from its XAML component.
 */
using Xamarin.Forms;
using CommonServiceLocator;

namespace SolriTra.Mobile
{
	public partial class CallToActionButtonCell : ViewCell
	{
		public CallToActionButtonCell ()
		{
			InitializeComponent ();
		}
	}
}
