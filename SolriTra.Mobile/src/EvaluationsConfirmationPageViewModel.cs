/*
 * Page view model with only an empty constructor, adding no state or commands.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public class EvaluationsConfirmationPageViewModel : BasePageViewModel
	{
        public EvaluationsConfirmationPageViewModel()
        {

        }

    }
}
