/*
 * View model for the Pending evaluations tab. It follows the Completed tab but works from sessions
 * still to be evaluated. A RefreshEvaluationTabs message or the refresh command can download
 * sessions, then signals the meters and rebuilds the bound Evaluations list from the mediator's
 * pending evaluations. Selecting an item goes to the cell's pending-item handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{

   public class EvaluationsPendingTabPageViewModel : EvaluationsTabPageViewModel
	{
	    private RelayCommand refreshListData;

	    public EvaluationsPendingTabPageViewModel (ViewModelCommonServices services, EvaluationsMediator evaluationsMediator, ProgramMediator programMediator)
         :base( services,  evaluationsMediator,  programMediator)
	    {
		    Title = "Pending";

            // register message interests
            Messenger.Default.Register<RefreshEvaluationTabs>(this, RefreshEvaluationTabs);
        }

        public async void RefreshEvaluationTabs(RefreshEvaluationTabs message)
        {
            try
            {
                if (message.SkipDataRefresh == false)
                {
                    // Downloads sessions to evaluate, where the Completed tab downloads completed
                    // evaluations.
                    await EvaluationsMediator.DownloadAndSaveSessionsToEvaluate();
                }
                Messenger.Default.Send(new RefreshEvaluationMetersMessage());
                Evaluations = new NotifyTaskCompletion<ObservableCollection<BaseDynamicListViewCellViewModel>>(GetEvaluations());

            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        public override async Task<ObservableCollection<BaseDynamicListViewCellViewModel>> GetEvaluations()
        {
            var list = new ObservableCollection<BaseDynamicListViewCellViewModel>();
            try
            {
                List<PendingEvaluation> evals = await EvaluationsMediator.GetPendingEvaluations();
                foreach (var eval in evals)
                {
                    var viewModel = ViewModelBinder.GetViewModel<EvaluationCellViewModel>();
                    // Init receives the evaluation and its own type, without the third argument
                    // that the Completed tab passes.
                    viewModel.Init(eval,eval.Type);

                    list.Add(viewModel);
                }
                return list;
            }
            catch (Exception e)
            {
                HandleException(e);
                // On failure this returns null rather than an empty list, so the task bound to
                // Evaluations can complete with null.
                return null;
            }
        }

        public override void HandleItemSelected(EvaluationCellViewModel model, CancellationToken token)
        {
            try
            {
                model.HandlePendingItemSelected(token);
            }
            catch (Exception ex)
            {
                // Cancellation is ignored, and any other error is reported.
                if (!(ex is OperationCanceledException))
                {
                    HandleException(ex);
                }
            }
        }


        public RelayCommand RefreshListData
        {
            // Runs the same handler as the messenger path, with a newly constructed message.
            get { return refreshListData ?? (refreshListData = new RelayCommand(()=>RefreshEvaluationTabs(new RefreshEvaluationTabs())));}
        }

    }
}
