/*
 * Code-behind for a carousel page that builds its XAML layout, then uses the caller-supplied view
 * model as binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public partial class EvaluationsFormPage : CarouselPage
	{
		public EvaluationsFormPage (EvaluationsFormsPageViewModel model)
        {
            InitializeComponent ();
            BindingContext = model;
        }
	}
}
