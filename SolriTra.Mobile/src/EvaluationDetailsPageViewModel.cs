/*
 * Page view model for one completed evaluation, with two ways out: back to the tabs, or straight
 * to the next pending evaluation that can still be submitted. Init finds the report among the
 * mediator's completed evaluations and wraps it in a cell view model. The next-pending command
 * walks the pending evaluations in order and opens the form for the first one the mediator
 * accepts. Done broadcasts a tab refresh before going back.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Albevo.Mobile;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class EvaluationDetailsPageViewModel : BasePageViewModel
	{
      	private EvaluationCellViewModel evaluationCellViewModel;
	   	private readonly EvaluationsMediator EvaluationsMediator;

		/// <summary>
		/// Its token is passed to every CanSubmitSurvey check made by the next-pending command.
		/// </summary>
		public CancellationTokenSource CancelToken = new CancellationTokenSource();


        public EvaluationDetailsPageViewModel(ViewModelCommonServices services, EvaluationsMediator evaluationsMediator)
			: base(services)
		{
		    EvaluationsMediator = evaluationsMediator;
		}
        public EvaluationCellViewModel EvaluationCellViewModel
        {
            get { return evaluationCellViewModel; }

            set { Set(() => EvaluationCellViewModel, ref evaluationCellViewModel, value); }
        }

	    public Guid EvaluationId { get; set; }
        public Guid ObjectId { get; set; }

        private RelayCommand doneCommand;

        public RelayCommand DoneCommand
        {
            get { return doneCommand ?? (doneCommand = new RelayCommand(HandleDoneCommand)); }
        }

        private RelayCommand nextPendingEvaluationCommand;

        public RelayCommand NextPendingEvaluationCommand
        {
            get { return nextPendingEvaluationCommand ?? (nextPendingEvaluationCommand = new RelayCommand(HandleNextPendingEvaluationCommand)); }
        }

        public async Task Init(Guid evalid, Guid objectId)
        {
            try
            {
                EvaluationId = evalid;
                ObjectId = objectId;
                var evals = await EvaluationsMediator.GetCompletedEvaluations();
                // Both ids must match; with no match the cell view model is left unchanged.
                var report = evals.FirstOrDefault(x => x.EvaluationId == EvaluationId && x.ObjectId == objectId);
                if (report != null)
                {
                    EvaluationCellViewModel = ViewModelBinder.GetViewModel<EvaluationCellViewModel>();
                    EvaluationCellViewModel.Init(report, report.Type, true);
                }
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        /// <summary>
        /// async void, so every exception must be caught here because none reaches the command's
        /// caller.
        /// </summary>
        public async void HandleNextPendingEvaluationCommand()
        {
            try
            {
                var evals = await EvaluationsMediator.GetPendingEvaluations();
                foreach (var eval in evals)
                {
                    var result = await EvaluationsMediator.CanSubmitSurvey(eval.ObjectId, eval.EvaluationId, CancelToken.Token);
                    // Stops at the first evaluation the mediator accepts; if none is accepted,
                    // nothing happens and no message is shown.
                    if (result.Success)
                    {
                        var formViewModel = ViewModelBinder.GetViewModel<EvaluationsFormsPageViewModel>();
                        // Questions are generated before navigating so that the form page receives
                        // a populated view model.
                        await formViewModel.GenerateQuestionViewModels(eval.ObjectId, eval.EvaluationId);
                        await NavigationService.NavigateTo("EvaluationsFormPage", formViewModel);
                        break;
                    }
                }
            }
            catch (HttpRequestException webex)
            {
                // A not-found response is recognized only by the text "404" appearing in the
                // exception message.
                if (webex.Message.Contains("404"))
                {
                    await DialogService.ShowAlert("We're sorry", "This faculty evaluation does not exist or no longer accepts responses.", "OK");
                }
                else
                {
                    HandleException(webex, true);
                }
            }
            catch(Exception ex)
            {
                HandleException(ex, true);
            }
        }

        public void HandleDoneCommand()
        {
            // Sent before GoBack so that the tab view models registered for this message rebuild
            // their lists.
            Messenger.Default.Send(new RefreshEvaluationTabs());

            NavigationService.GoBack();
        }

    }
}
