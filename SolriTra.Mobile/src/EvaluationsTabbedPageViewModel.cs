/*
 * Top-level view model for the evaluations screen: it builds the pending and completed tabs and
 * keeps a shared progress subtitle on both. The subtitle is recomputed once at construction and
 * again whenever a refresh message arrives. Each recomputation runs as a fire-and-forget task.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public class EvaluationsTabbedPageViewModel : BasePageViewModel
    {
        private ObservableCollection<EvaluationsTabPageViewModel> tabs;
        private readonly EvaluationsMediator EvaluationsMediator;
        private int pendingEvaluationsCount;
        private int completedEvaluationsCount;

        public EvaluationsTabbedPageViewModel(ViewModelCommonServices services, EvaluationsMediator evaluationsMediator)
            : base(services)
        {
            EvaluationsMediator = evaluationsMediator;
            Title = "Evaluations";
            Tabs = new ObservableCollection<EvaluationsTabPageViewModel>();

            var pendingEvaluationsViewModel = ViewModelBinder.GetViewModel<EvaluationsPendingTabPageViewModel>(true);
            Tabs.Add(pendingEvaluationsViewModel);

            var completedEvaluationsViewModel = ViewModelBinder.GetViewModel<EvaluationsCompletedTabPageViewModel>(true);
            Tabs.Add(completedEvaluationsViewModel);

            Messenger.Default.Register<RefreshEvaluationMetersMessage>(this, RefreshEvaluationMeters);
            // Not awaited, so the constructor returns before the counts load, and any failure is
            // handled inside UpdateSubtitle.
            UpdateSubtitle().Forget();
        }

        public ObservableCollection<EvaluationsTabPageViewModel> Tabs
        {
            get { return tabs; }
            set { Set(() => Tabs, ref tabs, value); }
        }

        public void RefreshEvaluationMeters(RefreshEvaluationMetersMessage message)
        {
            UpdateSubtitle().Forget();
        }

		public async Task UpdateSubtitle()
		{
		    try
		    {
		        // The two loads run one after the other, not in parallel.
		        var pendingEvaluations = await EvaluationsMediator.GetPendingEvaluations();
		        var completedEvaluations = await EvaluationsMediator.GetCompletedEvaluations();
		        completedEvaluationsCount = completedEvaluations.Count;
		        // Only the pending count is kept here; the total is formed when the subtitle is
		        // built.
		        pendingEvaluationsCount = pendingEvaluations.Count;

                foreach (var tab in Tabs)
                {
                    // Every tab gets the same text; with 3 pending and 2 completed it reads "2 of
                    // 5 Completed".
                    tab.Subtitle = $"{completedEvaluationsCount} of {pendingEvaluationsCount + completedEvaluationsCount} Completed";
                }
            }
            catch (Exception ex)
		    {
		        // Errors from either load reach HandleException before any count or subtitle has
		        // changed.
		        HandleException(ex);
		    }
        }


    }
}
