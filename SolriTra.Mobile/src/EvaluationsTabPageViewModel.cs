/*
 * Base for an evaluations tab: a subclass supplies the list loader and the handler for a tapped
 * evaluation, and this class wires them to bindable commands. The list load starts in the
 * constructor and is wrapped in NotifyTaskCompletion. Each tap on an evaluation cell cancels the
 * token handed to the previous tap before starting a new one.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public abstract class EvaluationsTabPageViewModel : BasePageViewModel
    {
        private CancellationTokenSource _cancelToken;
        private AsyncRelayCommand<BaseDynamicListViewCellViewModel> itemTappedCommand;
        private RelayCommand<Topic> itemSelectedCommand;
        private NotifyTaskCompletion<ObservableCollection<BaseDynamicListViewCellViewModel>> evaluations;

        protected readonly EvaluationsMediator EvaluationsMediator;
        protected readonly ProgramMediator ProgramMediator;

        public abstract Task<ObservableCollection<BaseDynamicListViewCellViewModel>> GetEvaluations(); 

        public abstract void HandleItemSelected(EvaluationCellViewModel model, CancellationToken token);
      

		protected EvaluationsTabPageViewModel(ViewModelCommonServices services, EvaluationsMediator evaluationsMediator, ProgramMediator programMediator) : base(services)
		{
			this.EvaluationsMediator = evaluationsMediator;
		    ProgramMediator = programMediator;
            // GetEvaluations runs here, during base construction and before any derived
            // constructor body. An override may rely on the two mediators assigned above, but not
            // on state the subclass sets itself.
            Evaluations = new NotifyTaskCompletion<ObservableCollection<BaseDynamicListViewCellViewModel>>(GetEvaluations(), null);
        }

		public AsyncRelayCommand<BaseDynamicListViewCellViewModel> ItemTappedCommand
		{
			get
			{
				return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<BaseDynamicListViewCellViewModel>(cellVm =>
				{
					var evaluationCellViewModel = cellVm as EvaluationCellViewModel;
				    if (evaluationCellViewModel != null)
				    {
				        // Cancelling the old source first means the handler from an earlier tap
				        // sees its token cancelled once another evaluation is tapped.
				        _cancelToken?.Cancel();
				        _cancelToken = new CancellationTokenSource();
				        HandleItemSelected(evaluationCellViewModel, _cancelToken.Token);
				        // The handler is void, so the command gets an already finished task and
				        // does not wait for the handler to complete.
				        return Task.FromResult(true);
				    }

				    var overallEvaluationCellViewModel = cellVm as OverallEvaluationCellViewModel;
				    if (overallEvaluationCellViewModel != null)
				    {
				        // Overall evaluation cells only show a message box; any other cell type is
				        // ignored.
				        HandleItemSelected(overallEvaluationCellViewModel);
				    }
					return Task.FromResult(true);
				}));
			}
		}

		public RelayCommand<Topic> ItemSelectedCommand
		{
			get
			{
				return itemSelectedCommand ?? (itemSelectedCommand = new RelayCommand<Topic>(topic =>
				{					
				    LogEvent("Evaluation Home", EventActions.Click, EventLabels.SelectedEvaluation + topic.Title);
                    NavigationService.NavigateTo("SessionDetailsPage", topic);					
				}));
			}
		}

		public NotifyTaskCompletion<ObservableCollection<BaseDynamicListViewCellViewModel>> Evaluations
		{
			get { return evaluations; }
			set
			{
				Set(() => Evaluations, ref evaluations, value);
			}
		}
        public async void HandleItemSelected(OverallEvaluationCellViewModel overallEvaluationCellViewModel)
        {
			await DialogService.ShowMessageBox("Can not complete evaluation at this time.", "Evaluations");
		}
    }
}
