/*
 * View model for the Completed evaluations tab, which turns the mediator's completed evaluations
 * into cell view models. A RefreshEvaluationTabs message or the refresh command can download fresh
 * data first. It then signals the meters to refresh and assigns a new task-backed Evaluations
 * value for the view to bind to. Selecting an item hands it to the cell's completed-item handler.
 */
using System;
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
    public class EvaluationsCompletedTabPageViewModel : EvaluationsTabPageViewModel
	{
	    private RelayCommand refreshListData;

          public EvaluationsCompletedTabPageViewModel(ViewModelCommonServices services, EvaluationsMediator evaluationsMediator, ProgramMediator programMediator)
		    :base(services, evaluationsMediator, programMediator)
	    {
		    Title = "Completed";

            // register message interests
            Messenger.Default.Register<RefreshEvaluationTabs>(this, RefreshEvaluationTabs);
        }

        public async void RefreshEvaluationTabs(RefreshEvaluationTabs message)
        {
            try
            {
                // A message with SkipDataRefresh set rebuilds the list without downloading first.
                if (message.SkipDataRefresh == false)
                {
                    await EvaluationsMediator.DownloadAndSaveCompletedEvaluations();
                }

                Messenger.Default.Send(new RefreshEvaluationMetersMessage());
                // A new NotifyTaskCompletion replaces the old one instead of changing the existing
                // collection, so the binding sees a fresh loading task.
                Evaluations = new NotifyTaskCompletion<ObservableCollection<BaseDynamicListViewCellViewModel>>(GetEvaluations());
            }
            catch (Exception e)
            {
                HandleException(e);                
            }
        }

        public override async Task<ObservableCollection<BaseDynamicListViewCellViewModel>> GetEvaluations()
        {
            try
            {
                var list = new ObservableCollection<BaseDynamicListViewCellViewModel>();
                var evals = await EvaluationsMediator.GetCompletedEvaluations();
                foreach (var cEval in evals)
                {
                    var viewModel = ViewModelBinder.GetViewModel<EvaluationCellViewModel>();
                    // Each cell is created through the binder and flagged as completed.
                    viewModel.Init(cEval, EvaluationType.Completed, true);

                    list.Add(viewModel);
                }
                return list;

            }
            catch (Exception e)
            {
                HandleException(e);
                // return an empty list
               return new ObservableCollection<BaseDynamicListViewCellViewModel>();
            }
        }

        public override void HandleItemSelected(EvaluationCellViewModel model, CancellationToken token)
        {
            try
            {
                model.HandleCompletedItemSelected(token);
            }
            catch (Exception ex)
            {
                // Cancellation of the token counts as normal and is not reported.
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
