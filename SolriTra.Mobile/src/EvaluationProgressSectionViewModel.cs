/*
 * Loads evaluation progress figures from EvaluationsMediator and exposes them as bindable
 * properties for a progress display. The constructor starts a load wrapped in NotifyTaskCompletion
 * and subscribes to RefreshEvaluationMetersMessage on the default messenger. Each such message
 * starts a fresh load the same way. GetData awaits the percentage, then the completed list, then
 * the pending list, and sets each property as soon as its value arrives. On an exception,
 * properties already set keep their new values and the rest keep their old ones.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public class EvaluationProgressSectionViewModel : BaseViewModel
    {

        int _evaluationPercentage;
        int _pending;
        int _completed;
        int _total;
           
        public int EvaluationPercentage
        {
            get { return _evaluationPercentage; }
            set { Set(() => EvaluationPercentage, ref _evaluationPercentage, value); }
        }      
        public int Pending
        {
            get { return _pending; }
            set { Set(() => Pending, ref _pending, value); }
        }

        public int Completed
        {
            get { return _completed; }
            set {  Set(() => Completed, ref _completed, value); }
        }

        public int Total
        {
            get { return _total; }
            set { Set(() => Total, ref _total, value); }
        }

        /// <summary>
        /// Replaced with a new wrapper on each load rather than reused, so bindings always observe
        /// the state of the latest GetData task.
        /// </summary>
        NotifyTaskCompletion evaluationLoader;
        public NotifyTaskCompletion EvaluationLoader
        {
            get { return evaluationLoader; }
            set { Set(() => EvaluationLoader, ref evaluationLoader, value); }
        }

        private readonly EvaluationsMediator EvaluationsMediator;

		public EvaluationProgressSectionViewModel (ViewModelCommonServices services, EvaluationsMediator evalMediator) : base(services)
		{
				
			this.EvaluationsMediator = evalMediator;


            // GetData is async, so the constructor returns at its first await while loading
            // continues.
            EvaluationLoader = new NotifyTaskCompletion(this.GetData());

            // Registers this instance for the message, so every refresh message starts another
            // full load.
            Messenger.Default.Register<RefreshEvaluationMetersMessage>(this, RefreshEvaluationMeters);

		}

        public void RefreshEvaluationMeters(RefreshEvaluationMetersMessage message)
        {
            EvaluationLoader = new NotifyTaskCompletion(this.GetData());
        }

        async Task GetData()
        {
            try
            {
				var percentageComplete = await EvaluationsMediator.EvaluationPercentage();
				// If the mediator returns a fractional value, the cast drops the fraction, e.g.
				// 66.7 becomes 66.
				EvaluationPercentage = (int)percentageComplete;

				var completedEvaluations = await EvaluationsMediator.GetCompletedEvaluations();
                Completed = completedEvaluations.Count;

				var pendingEvaluations = await EvaluationsMediator.GetPendingEvaluations();
                Pending = pendingEvaluations.Count;

				// Total is derived from the two list counts, e.g. 3 completed plus 5 pending gives
				// 8.
				Total = completedEvaluations.Count + pendingEvaluations.Count;
			}
            catch (Exception exc)
            {
                HandleException(exc);
            }


        }

    }
}
