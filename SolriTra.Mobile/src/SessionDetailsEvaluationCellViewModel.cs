/*
 * Call-to-action cell view model for a session's evaluation. Init sets the button to "Not
 * Available" and then asks the evaluations mediator whether the evaluation is already done or can
 * be submitted. The answer sets the button title, the enabled state and CanSubmit. Each check
 * cancels the previous one through a shared CancellationTokenSource. Selecting the cell repeats
 * the check. If submission is allowed and the form page is not current, it builds the form view
 * model and navigates to it.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Albevo.Mobile;
using Albevo.Mobile.Domain;
using SolriTra.Mobile;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile
{
    public class SessionDetailsEvaluationCellViewModel : CallToActionButtonListViewCellViewModel
    {
        /// <summary>
        /// Holds the source of the most recent check and is replaced on every call to
        /// CanSubmitEvaluation.
        /// </summary>
        CancellationTokenSource _evaluationCTS;

        private readonly EvaluationsMediator EvaluationMediator;

        private Guid ObjectId;

        EvaluationsFormsPageViewModel EvaluationsFormsPageViewModel;

        public SessionDetailsEvaluationCellViewModel(ViewModelCommonServices services, EvaluationsMediator evaluationsMediator) : base(services)
        {
            EvaluationMediator = evaluationsMediator;
        }

        private static readonly string TakeEvaluataion = "Take Evaluation";
        private static readonly string NotYetAvailable = "Not Available";
        private static readonly string EvaluationCompleted = "Evaluation Completed";

        public Evaluation Evaluation { get; set; }

        bool canSubmit;
        public bool CanSubmit {
            get { return canSubmit; }
            set { Set(() => CanSubmit, ref canSubmit, value); }
        }

        /// <summary>
        /// This is async void, so callers cannot await it or catch its errors. The button shows
        /// "Not Available" until the mediator answers, and any error is handled here.
        /// </summary>
        public async void Init(Evaluation evaluation, Guid objectId)
        {
            try
            {
                Init(evaluation.Name, string.Empty, NotYetAvailable, true, false);
                Evaluation = evaluation;
                ObjectId = objectId;

                await CanSubmitEvaluation();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        async Task CanSubmitEvaluation()
        {
            try {
                // Cancelling the earlier check makes its later ThrowIfCancellationRequested calls
                // stop it before it writes over this check's result.
                if (_evaluationCTS != null)
                    _evaluationCTS.Cancel();
                
                _evaluationCTS = new CancellationTokenSource();
                // This run keeps its own token: a newer check cancels it through the field.
                var token = _evaluationCTS.Token;
                token.ThrowIfCancellationRequested();

                //evaluation status
                var isDone = await EvaluationMediator.HasCompletedEvaluation(Evaluation.Id, ObjectId, token);
                // The token is checked after each await, so a check that was superseded while
                // waiting does not change the button.
                token.ThrowIfCancellationRequested();
                // A completed evaluation disables the button, shows "Evaluation Completed" and
                // skips the submit query.
                if (isDone)
                {
                    IsEnabled = false;
                    ButtonTitle = EvaluationCompleted;
                    CanSubmit = false;
                    return;
                }

                token.ThrowIfCancellationRequested();
                var evalMediator = SimpleIoc.Default.GetInstance<EvaluationsMediator>();
                var response = await evalMediator.CanSubmitSurvey(ObjectId, Evaluation.Id, token);
                token.ThrowIfCancellationRequested();
                IsEnabled = response.Success;
                // For example, Success true gives an enabled "Take Evaluation" button, and false
                // gives a disabled "Not Available" button.
                ButtonTitle = response.Success ? TakeEvaluataion : NotYetAvailable;
                CanSubmit = response.Success;
            }
            catch (Exception e) {
                // Any exception, cancellation included, sets CanSubmit to false. Only errors other
                // than cancellation are reported.
                if (!(e is OperationCanceledException))
                    HandleException(e, true);
                CanSubmit = false;   
            }
        }

        RelayCommand<object> itemSelectedCommand;
        public override RelayCommand<object> ItemSelectedCommand {
            get {
                return itemSelectedCommand ??
                (itemSelectedCommand = new RelayCommand<object>(async pageModel => {
                try {
                        IsBusy = true;
                        await CanSubmitEvaluation();
                        // The check runs again at tap time. Navigation is skipped when the
                        // evaluations form page is already current.
                        if (CanSubmit && !NavigationService.CurrentPageKey.Equals("EvaluationsFormPage")) {
                            // This stays false until the next check sets it again.
                            CanSubmit = false;
                            var evalMediator = SimpleIoc.Default.GetInstance<EvaluationsMediator>();
                            IsBusy = true;
                            EvaluationsFormsPageViewModel = ViewModelBinder.GetViewModel<EvaluationsFormsPageViewModel>(true);
                            // The form view model gets its save permission and its questions
                            // before navigation, so the page opens already populated.
                            EvaluationsFormsPageViewModel.CanSave = 
                            await evalMediator.CanSaveEvaluation(Evaluation.Id, 
                                                          ObjectId);
                            await EvaluationsFormsPageViewModel.GenerateQuestionViewModels(ObjectId, Evaluation.Id);
                            await NavigationService.NavigateTo("EvaluationsFormPage", EvaluationsFormsPageViewModel);
                        }

                        }
                        catch (Exception e)
                        {
                            if (!(e is OperationCanceledException))
                                HandleException(e, true);
                        }
                        finally
                        {
                            // Clears the busy flag on every path, including cancellation and
                            // errors.
                            IsBusy = false;
                        }
                    }));
            }
        }
    }
}
