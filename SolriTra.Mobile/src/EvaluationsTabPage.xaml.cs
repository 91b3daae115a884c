/*
 * Content page code-behind that only builds its XAML layout, setting no binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public partial class EvaluationsTabPage : ContentPage
	{
		public EvaluationsTabPage ()
		{
			InitializeComponent ();
		}
	}
}
