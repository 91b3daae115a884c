/*
 * Tabbed page code-behind that builds its XAML layout, then passes itself to ViewModelBinder,
 * typed with EvaluationsTabbedPageViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public partial class EvaluationsTabbedPage : TabbedPage
	{
		public EvaluationsTabbedPage()
		{
			InitializeComponent();
			ViewModelBinder.BindViewModel<EvaluationsTabbedPageViewModel>(this, false);
		}
    }
}
