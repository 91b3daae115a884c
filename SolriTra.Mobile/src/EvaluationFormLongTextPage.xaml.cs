/*
 * Long-text question view that scrolls its scroll view whenever a scroll message arrives, so the
 * answer editor sits at the top.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class EvaluationFormLongTextPage : ContentView
	{
		public EvaluationFormLongTextPage ()
		{
			InitializeComponent ();
            Messenger.Default.Register<ScrollToPositionMessage>(this, ScrollToEditor);
		}

	    public async void ScrollToEditor(ScrollToPositionMessage message)
	    {
	        await EvaluationScrollView.ScrollToAsync(EvaluationEditor, ScrollToPosition.Start, true);
	    }
	}
}
