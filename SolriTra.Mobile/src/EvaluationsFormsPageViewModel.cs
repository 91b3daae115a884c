/*
 * Drives a paged evaluation form for one object. GenerateQuestionViewModels loads the evaluation
 * and its earlier saved answers, then builds one page view model per question in Questions. The
 * Next, Previous and Submit commands are created lazily, once each, and every page gets the same
 * instances, so paging moves SelectedItem through Questions. SubmitEvaluation checks required
 * pages and sends answers keyed by position. SaveAndCloseEvaluation hands answered questions to
 * the mediator and goes back. Both read EvaluationId and ObjectId, which only
 * GenerateQuestionViewModels sets, so it has to run first.
 */
using Albevo.Mobile.Collections;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class EvaluationsFormsPageViewModel : BasePageViewModel
	{
		/// <summary>
		/// Pages are kept in question order: the item at index i is page i + 1, and
		/// SubmitEvaluation sends it under the key "q" + (i + 1).
		/// </summary>
		ObservableCollection<BaseEvaluationQuestionViewModel> questions;

		public ObservableCollection<BaseEvaluationQuestionViewModel> Questions {
			get { return questions; }
			set { Set (() => Questions, ref questions, value); }
		}

		BaseEvaluationQuestionViewModel selectedItem;

		public BaseEvaluationQuestionViewModel SelectedItem {
			get { return selectedItem; }
			set { Set (() => SelectedItem, ref selectedItem, value); }
		}

		bool canSave;

		public bool CanSave {
			get { return canSave; }
			set { Set (() => CanSave, ref canSave, value); }
		}

		RelayCommand saveCommand;

		public RelayCommand SaveCommand {
			get {
				// The async lambda makes this an async void handler. SaveAndCloseEvaluation
				// catches its own exceptions, so none escape through the command.
				return saveCommand ?? (saveCommand = new RelayCommand (async () => {
					await SaveAndCloseEvaluation();
				}));
			}
		}

		RelayCommand cancelCommand;

		public RelayCommand CancelCommand {
			get {
				return cancelCommand ?? (cancelCommand = new RelayCommand (() => 
					{ NavigationService.GoBack(); }));
			}
		}

		RelayCommand nextPageCommand;

		public RelayCommand NextPageCommand {
			get { return nextPageCommand ?? (nextPageCommand = new RelayCommand (NextPage)); }
		}

		RelayCommand previousPageCommand;

		public RelayCommand PreviousPageCommand {
			get { return previousPageCommand ?? (previousPageCommand = new RelayCommand (PreviousPage)); }
		}

		RelayCommand submitCommand;

		public RelayCommand SubmitCommand {
			get {
				// The finished event is logged after SubmitEvaluation returns by any path,
				// including a validation stop. The evaluation is fetched again only to read its
				// name.
				return submitCommand ?? (submitCommand = new RelayCommand (async () => {
					await SubmitEvaluation();
					var evaluation = await EvaluationsMediator.GetEvaluation(EvaluationId);
					LogEvent("Evaluation Form", EventActions.Click, EventLabels.FinishedEvaluation + evaluation.Name);
				}));
			}
		}

		readonly EvaluationsMediator EvaluationsMediator;

		public EvaluationsFormsPageViewModel(ViewModelCommonServices services, EvaluationsMediator evaluationsMediator)
			:base(services)
		{
			EvaluationsMediator = evaluationsMediator;
			questions = new ObservableCollection<BaseEvaluationQuestionViewModel> ();
			// Starts true, so SaveAndCloseEvaluation refuses to save only after something sets
			// CanSave to false.
			CanSave = true;
			LogView("EvaluationsFormPage");
		}

		/// <summary>
		/// Both stay Guid.Empty until GenerateQuestionViewModels assigns them.
		/// </summary>
		Guid EvaluationId { get; set; }
		Guid ObjectId { get; set;}

		public async Task GenerateQuestionViewModels(Guid objectId, Guid evaluationId)
		{
			try
			{
				// The ids are stored before any await. A failure while loading still leaves them
				// set for later save or submit calls.
				EvaluationId = evaluationId;
				ObjectId = objectId;
				var evaluation = await EvaluationsMediator.GetEvaluation (EvaluationId);
				var savedQuestions = await this.EvaluationsMediator.GetSavedEvaluationQuestions (EvaluationId, ObjectId);

				Log.Debug (evaluation.Name);

				// Each page gets its 1-based position and the total count. With 5 questions, the
				// third page is built with 3 and 5.
				for (int i = 0; i < evaluation.Questions.Count; i++) {
					var question = evaluation.Questions[i];

					// Question types other than LongText and SingleChoice get no page, yet they
					// still count toward numbering and the total.
					switch (question.QuestionType) {
						case EvaluationQuestionType.LongText:
							var longTextQuestion = GenerateLongTextQuestion(question, i + 1, evaluation.Questions.Count);
							// The saved answer is matched by question id. With no match, the
							// page's Answer stays unset.
							var longTextAnswer = savedQuestions.FirstOrDefault (x => x.QuestionId == longTextQuestion.EvaluationQuestionId);
					
							if (longTextAnswer != null) 
								longTextQuestion.Answer = longTextAnswer.LongTextAnswer;
					
							Questions.Add (longTextQuestion);
							break;
						case EvaluationQuestionType.SingleChoice:
							var singleChoiceQuestion = GenerateSingleChoiceQuestion(question, i + 1, evaluation.Questions.Count);
							foreach (var singleChoiceAnswer in singleChoiceQuestion.Answers) {
								// Each option is marked selected when any saved record for this
								// evaluation and object holds its answer id. The match is on
								// answer id only, not on question id.
								var wasSaved = savedQuestions.Any (x => x.SingleChoiceAnswer == singleChoiceAnswer.EvaluationAnswerId);
								singleChoiceAnswer.SetAnswerState (wasSaved);

							}
						
							Questions.Add (singleChoiceQuestion);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception part way through leaves the pages added so far in Questions.
				HandleException(ex, true);
			}
		}

		private EvaluationLongTextPageViewModel GenerateLongTextQuestion(EvaluationQuestion question, int pageNumber, int totalQuestionsCount)
		{
			// Pages are built with Required false, so SubmitEvaluation's required checks pass
			// unless Required is changed later.
			return new EvaluationLongTextPageViewModel {
				EvaluationQuestion = question.Text,
				PageNumber = pageNumber,
				TotalQuestionsCount = totalQuestionsCount,
				Required = false,
				PreviousPageCommand = this.PreviousPageCommand,
				NextPageCommand = this.NextPageCommand, 
				SubmitCommand = this.SubmitCommand,
				EvaluationQuestionId = question.QuestionId
			};
		}

		private EvaluationSingleChoicePageViewModel GenerateSingleChoiceQuestion(EvaluationQuestion question, int pageNumber, int totalQuestionsCount)
		{
			var model = new EvaluationSingleChoicePageViewModel {
				EvaluationQuestion = question.Text,
				PageNumber = pageNumber,
				TotalQuestionsCount = totalQuestionsCount,
				Required = false,
				PreviousPageCommand = this.PreviousPageCommand,
				NextPageCommand = this.NextPageCommand, 
				SubmitCommand = this.SubmitCommand,
				EvaluationQuestionId = question.QuestionId
			};

			// Options are copied in the evaluation's order, and none starts selected.
			foreach (var answer in question.Answers) {
				var singleChoiceAnswer = new SingleChoiceAnswerViewModel {
					EvaluationAnswerId = answer.EvaluationAnswerId,
					Label = answer.Label,
					Num = answer.Num,
					Text = answer.Text
				};
									
				model.Answers.Add (singleChoiceAnswer);
			}

			return model;
		}

		/// <summary>
		/// Called When Next Button is click.
		/// </summary>
		public void NextPage()
		{
			try
			{
				// IndexOf gives -1 when nothing is selected, so Next opens the first page. With 3
				// pages, index 2 becomes 3, which is past the end, so it wraps to 0. With no
				// pages, Questions[0] throws and HandleException reports it.
				var questionindex = Questions.IndexOf(SelectedItem);
				questionindex++;
				if(questionindex > Questions.Count - 1)
				{
					questionindex = 0;
				}
				SelectedItem = Questions[questionindex];
			}
			catch(Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		/// <summary>
		/// Called When Previous Button is click.
		/// </summary>
		public void PreviousPage()
		{
			try
			{
				// From index 0 the result is -1, which wraps to Count - 1. With no selection, -1
				// becomes -2 and also wraps to the last page. With no pages, the index -1 throws.
				var questionindex = Questions.IndexOf(SelectedItem);
				questionindex--;
				if(questionindex < 0)
				{
					questionindex = Questions.Count - 1;
				}
				SelectedItem = Questions[questionindex];
			}
			catch(Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		public async Task SubmitEvaluation()
		{
			try {
				// Every question of either page type adds exactly one entry, with an empty string
				// when unanswered. For example, an unanswered third question sends "q3" with "".
				var answers = new Dictionary<string, string> ();
				for (int x = 0; x < Questions.Count; x++) {
					var question = Questions [x];

					if (question is EvaluationSingleChoicePageViewModel) {
						var singleChoiceQuestion = question as EvaluationSingleChoicePageViewModel;

						var selectedAnswer = singleChoiceQuestion.Answers.FirstOrDefault (answer => answer.Selected);

						// The first required gap stops the whole submission. That page is selected
						// and nothing is sent.
						if (selectedAnswer == null && question.Required) {
							await DialogService.ShowMessage ("All required items must be completed", "Evaluation Submission");

							SelectedItem = question;

							return;
						}

						if (selectedAnswer != null)
							answers.Add ("q" + (x + 1), selectedAnswer.EvaluationAnswerId.ToString ());
						else
							answers.Add ("q" + (x + 1), string.Empty);
					}

					if (question is EvaluationLongTextPageViewModel) {
						var longTextQuestion = question as EvaluationLongTextPageViewModel;

						if (string.IsNullOrEmpty (longTextQuestion.Answer) && question.Required) {
							await DialogService.ShowMessage ("All required items must be completed", "Evaluation Submission");

							SelectedItem = question;

							return;
						}

						if (!string.IsNullOrEmpty (longTextQuestion.Answer))
							answers.Add ("q" + (x + 1), longTextQuestion.Answer);
						else
							answers.Add ("q" + (x + 1), string.Empty);
					}
				}

				// The answers are sent only once every page has passed its required check.
				var response = await EvaluationsMediator.SubmitEvaluation (ObjectId, EvaluationId, answers);

				if (!response.Success) {
					await DialogService.ShowMessage (response.Message, "Evaluation Submission");
				} else {
					// On success the pending evaluation is marked completed and the details view
					// model is initialised. GoBack then runs before NavigateTo, so the details
					// page replaces this form. On failure the form stays open and shows the
					// server's message.
					await EvaluationsMediator.UpdateCompletedPendingEvaluation (EvaluationId, ObjectId);
					var evaluationDetailsPageViewModel =  ViewModelBinder.GetViewModel <EvaluationDetailsPageViewModel>(isModal: false);
					await evaluationDetailsPageViewModel.Init (EvaluationId, ObjectId);
					NavigationService.GoBack ();
					await NavigationService.NavigateTo ("EvaluationsDetailPage", evaluationDetailsPageViewModel);
				}
			} catch(Exception ex) {
				HandleException (ex, true);
			}
		}

		public async Task SaveAndCloseEvaluation()
		{
			try {
				// When saving is refused, the form stays open.
				if(!CanSave)
				{
					await DialogService.ShowMessage("Please Add this Session to your Schedule to Save", "Cannot Save Evaluation");
					return;
				}

				var answers = new List<SavedEvaluationQuestion> ();

				foreach (var question in Questions) {
					if (question is EvaluationLongTextPageViewModel) {
						var longTextQuestion = question as EvaluationLongTextPageViewModel;

						// Long-text answers are saved only when they are non-empty, and
						// single-choice answers only when an option is selected. Blank pages
						// produce no record.
						if (!string.IsNullOrEmpty (longTextQuestion.Answer)) {
							var answer = new SavedEvaluationQuestion ();
							answer.EvaluationId = EvaluationId;
							answer.ObjectId = ObjectId;
							answer.QuestionId = longTextQuestion.EvaluationQuestionId;
							answer.Type = EvaluationQuestionType.LongText;
							answer.LongTextAnswer = longTextQuestion.Answer;

							answers.Add (answer);
						}
					}

					if (question is EvaluationSingleChoicePageViewModel) {
						var singleChoiceQuestion = question as EvaluationSingleChoicePageViewModel;

						var answer = new SavedEvaluationQuestion ();
						answer.EvaluationId = EvaluationId;
						answer.ObjectId = ObjectId;
						answer.QuestionId = singleChoiceQuestion.EvaluationQuestionId;
						answer.Type = EvaluationQuestionType.SingleChoice;

						var selectedAnswer = singleChoiceQuestion.Answers.FirstOrDefault (x => x.Selected);

						if (selectedAnswer != null) {
							answer.SingleChoiceAnswer = selectedAnswer.EvaluationAnswerId;
							answers.Add (answer);
						}
					}
				}

				// Saving and the RefreshEvaluationTabs message happen only when at least one
				// answer was collected. The page still closes when nothing was collected.
				if (!answers.IsEmpty ()) {
					await this.EvaluationsMediator.SaveEvaluationQuestions (answers);
					Messenger.Default.Send (new RefreshEvaluationTabs ());
				}
				// The evaluation is fetched only for its name in the saved event. GoBack runs
				// after that, whether or not anything was saved.
				var evaluation = await EvaluationsMediator.GetEvaluation (EvaluationId);

				LogEvent("Evaluation Form", EventActions.Click, EventLabels.SavedEvaluation + evaluation.Name);

				NavigationService.GoBack();
			}
			catch(Exception ex) { 

				HandleException(ex, true); 
			}

		}

	}
}
