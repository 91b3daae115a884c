using Xamarin.Forms;
using Microsoft.Practices.ServiceLocation;
using SolriTra.Mobile.Services;

namespace SolriTra.Mobile
{
	public partial class CallToActionButtonCell : ViewCell
	{
		/// <summary>
		/// All layout comes from the XAML loaded by InitializeComponent.
		/// </summary>
		public CallToActionButtonCell ()
		{
			InitializeComponent ();
		}
	}
}
