/*
 * Backs one evaluation row in a dynamic list. Init copies a completed or pending evaluation into
 * bindable properties, and assigning ObjectId starts two background lookups: the topic's track
 * colour and whether the evaluation was started. Both are wrapped in NotifyTaskCompletion so the
 * view can bind to their progress. Row taps go through HandlePendingItemSelected or
 * HandleCompletedItemSelected, which check with the evaluation mediator or build a details view
 * model before navigating. The info button opens the session page for recommended items. Errors go
 * to HandleException, and cancellation ends navigation quietly.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using CommonServiceLocator;
using Albevo.Mobile.Bindables;

namespace SolriTra.Mobile
{
	public class EvaluationCellViewModel : BaseDynamicListViewCellViewModel
	{
		private RelayCommand infoButtonCommand;
		private string title;
		private string subtitle;
		private EvaluationType type;
		/// <summary>
		/// Wraps the HasStartedEvaluation lookup; its result reads false until that task completes.
		/// </summary>
		private NotifyTaskCompletion<bool> started;
		private bool completed;
		private Guid evaluationId;
		private Guid objectId;
		private string buttonIconSource = "info_color.png";
		private bool trackIcon;
		private bool recomendedIcon;
		private string manditoryIconSrc;
		private string pollIconSrc;
		private string recomendedIconSrc;
		private DateTime completedDate;
		private Color trackColor;
		private NotifyTaskCompletion tracks;
		private NotifyTaskCompletion navigating;

		private readonly ProgramMediator ProgramMediator;
		private readonly EvaluationsMediator EvaluationMediator;

		/// <summary>
		/// Fixes the cell type to Evaluation and sets default icon sources, which Init does not
		/// change.
		/// </summary>
		public EvaluationCellViewModel (ViewModelCommonServices services, ProgramMediator programMediator, EvaluationsMediator evaluationMediator) : base (services)
		{
			ProgramMediator = programMediator;
			EvaluationMediator = evaluationMediator;
			CellType = CellTypes.Evaluation;
			TrackIconSrc = "dot.png";
			RecomendedIconSrc = "recommend_unfill.png";
			ManditoryIconSrc = "mandatory.png";
			PollIconSrc = "poll_icon";
			EvaluationIconSrc = "evaluation_icon.png";

		}

		public RelayCommand InfoButtonCommand {
			get {
				// Created lazily on first read; HandleInfoButtonCommand catches its own
				// exceptions, so none reach the command.
				return infoButtonCommand ?? (infoButtonCommand = new RelayCommand(async () => {
					await HandleInfoButtonCommand();
				}));
			}
			set {
				Set(() => InfoButtonCommand, ref infoButtonCommand, value);
			}
		}

		public string ButtonIconSource {
			get {
				return buttonIconSource;
			}

			set {
				Set(() => ButtonIconSource, ref buttonIconSource, value);
			}
		}

		public string Title {
			get {
				return title;
			}

			set {
				Set(() => Title, ref title, value);
			}
		}

		public string Subtitle {
			get {
				return subtitle;
			}

			set {
				Set (() => Subtitle, ref subtitle, value);
			}
		}

		public EvaluationType Type {
			get {
				return type;
			}

			set {
				Set (() => Type, ref type, value);
			}
		}

		public NotifyTaskCompletion<bool> Started {
			get {
				return started;
			}

			set {
				Set (() => Started, ref started, value);
			}
		}

		public bool Completed {
			get {
				return completed;
			}

			set {
				Set (() => Completed, ref completed, value);
			}
		}

		public Guid EvaluationId {
			get {
				return evaluationId;
			}

			set {
				Set(() => EvaluationId, ref evaluationId, value);
			}
		}

		public Guid ObjectId {
			get {
				return objectId;
			}

			set {
				Set(() => ObjectId, ref objectId, value);
				// Both lookups read ObjectId and HasStartedEvaluation also reads EvaluationId, so
				// EvaluationId must be set first; every assignment restarts both lookups, even
				// when the value is unchanged.
				Tracks = new NotifyTaskCompletion(GetTrack());
				Started = new NotifyTaskCompletion<bool>(HasStartedEvaluation(), false);
			}
		}
			
	

		public bool TrackIcon {
			get {
				return trackIcon;
			}
			set {
				Set(()=> TrackIcon, ref trackIcon, value);
			}
		}

		public bool RecomendedIcon {
			get {
				return recomendedIcon;
			}
			set {
				Set(() => RecomendedIcon, ref recomendedIcon, value);
			}
		}

		public string ManditoryIconSrc {
			get {
				return manditoryIconSrc;
			}
			set {
				Set(() => ManditoryIconSrc, ref manditoryIconSrc, value);
			}
		}

		public string PollIconSrc {
			get {
				return pollIconSrc;
			}
			set {
				Set(() => PollIconSrc, ref pollIconSrc, value);
			}
		}

		/// <summary>
		/// Plain auto-properties: unlike the others, changing them after binding raises no change
		/// notification.
		/// </summary>
		public string EvaluationIconSrc { get; set; }

		public string TrackIconSrc { get; set; }

		public string RecomendedIconSrc {
			get {
				return recomendedIconSrc;
			}
			set {
				Set(() => RecomendedIconSrc, ref recomendedIconSrc, value);
			}
		}

		public DateTime CompletedDate {
			get {
				return completedDate;
			}
			set {
				Set(() => CompletedDate, ref completedDate, value);
			}
		}

		public Color TrackColor {
			get {
				return trackColor;
			}
			set {
				Set(() => TrackColor, ref trackColor, value);
			}
		}

		public NotifyTaskCompletion Tracks {
			get {
				return tracks;
			}
			set {
				Set(() => Tracks, ref tracks, value);
			}
		}

		public NotifyTaskCompletion Navigating {
			get {
				return navigating;
			}

			set {
				Set(() => Navigating, ref navigating, value);
			}
		}

		/// <summary>
		/// ObjectId is assigned last because its setter starts lookups that depend on EvaluationId.
		/// </summary>
		void init(BaseEvaluation eval, EvaluationType type) {
			Title = eval.Title;
			Type = type;
			Subtitle = eval.Subtitle;
			EvaluationId = eval.EvaluationId;
			ObjectId = eval.ObjectId;
		}

		/// <summary>
		/// Completed comes from the caller, not from the evaluation record.
		/// </summary>
		public void Init(CompletedEvaluation eval, EvaluationType type, bool completed) {
			init(eval, type);
			CompletedDate = eval.Date;
			Completed = completed;
		}

		public void Init(PendingEvaluation eval, EvaluationType type) {
			init (eval, type);
		}

		/// <summary>
		/// A mediator failure is reported and counted as not started, so the task yields false
		/// instead of faulting.
		/// </summary>
		async Task<bool> HasStartedEvaluation() {
			try {
				if (await EvaluationMediator.HasStartedEvaluation (EvaluationId, ObjectId)) {
					return true;
				}
			} catch (Exception ex){
				HandleException (ex);
			}
			return false;
		}

		/// <summary>
		/// Only recommended evaluations react; for other types, or when no topic is found for
		/// ObjectId, the button does nothing. The current page is popped before SessionDetailsPage
		/// is pushed with the topic.
		/// </summary>
		public async Task HandleInfoButtonCommand() {
			try {
				if (Type == EvaluationType.Recommended) {
					var topic = await ProgramMediator.GetTopic(ObjectId);
					if (topic != null) {
						NavigationService.GoBack();
						await NavigationService.NavigateTo("SessionDetailsPage", topic);
					}
				}
			} catch (Exception ex) {
				HandleException(ex, true);
			}
		}

		/// <summary>
		/// Uses the first track with a non-blank hex code: codes "" then "#3A7BD5" give TrackColor
		/// from "#3A7BD5" and TrackIcon true. When no track qualifies the icon is hidden; on an
		/// exception TrackIcon keeps its previous value.
		/// </summary>
		async Task GetTrack(){
			try {
				var tracks = await ProgramMediator.GetTracksForTopicId(ObjectId);

				var track = tracks.FirstOrDefault(t => !string.IsNullOrWhiteSpace (t.HexColorCode));

				if (track != null) {
					TrackIcon = true;
					TrackColor = Color.FromHex (track.HexColorCode);
				} else
					TrackIcon = false;
			} catch (Exception ex){
				HandleException (ex);
			}
		}

		public void HandlePendingItemSelected(CancellationToken token) {
			// Navigating exposes the task to the view; a second call replaces the wrapper but does
			// not stop the earlier navigation.
			Navigating = new NotifyTaskCompletion (NavigatePending(token));
		}

		/// <summary>
		/// On success the question view models are built before the form page opens; otherwise the
		/// mediator's message is shown.
		/// </summary>
		async Task NavigatePending(CancellationToken token) {
			try {
				var response = await EvaluationMediator.CanSubmitSurvey (ObjectId, EvaluationId, token);

				// Checked after each await, so a cancelled selection neither navigates nor shows a
				// dialog.
				token.ThrowIfCancellationRequested ();

				if (response.Success) {
					var viewModel = ViewModelBinder.GetViewModel<EvaluationsFormsPageViewModel>(true);

					await viewModel.GenerateQuestionViewModels (ObjectId, EvaluationId);

					token.ThrowIfCancellationRequested ();

					await NavigationService.NavigateTo ("EvaluationsFormPage", viewModel);
				}

				else {
					token.ThrowIfCancellationRequested ();

					await DialogService.ShowMessage (response.Message, "Evaluations");
				}
			} catch (Exception ex) {
				// Cancellation, whether from these checks or from the mediator, ends silently; any
				// other error goes to HandleException.
				if (!(ex is OperationCanceledException))
					HandleException (ex, true);
			}

		}

		public void HandleCompletedItemSelected (CancellationToken token) {
			Navigating = new NotifyTaskCompletion (NavigateCompleted (token));
		}

		/// <summary>
		/// The token is checked only after Init, so Init always runs to completion before
		/// cancellation is noticed.
		/// </summary>
		async Task NavigateCompleted (CancellationToken token) {
			try {
				var viewModel = ViewModelBinder.GetViewModel<EvaluationDetailsPageViewModel> (false);

				await viewModel.Init (EvaluationId, ObjectId);

				token.ThrowIfCancellationRequested ();

				await NavigationService.NavigateTo ("EvaluationsDetailPage", viewModel);
			} catch (Exception ex) {
				if (!(ex is OperationCanceledException))
					HandleException (ex, true);
			}
		}
	}

}
