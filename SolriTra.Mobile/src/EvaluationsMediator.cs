/*
 * Keeps a local copy of the registrant's pending and completed evaluations, answers questions
 * about them, and passes survey checks and submissions on to the server. Two download methods
 * fetch the registrant's program lists from the service, turn each entry into a PendingEvaluation
 * or CompletedEvaluation row, and rewrite the matching table. LoadEvaluationData queues both
 * downloads through BackgroundDataLoader, and each schedule-change message queues the pending one
 * again. The query methods first wait on EnsureDataLoaded so the tables have been filled at least
 * once, then read through DbMediator. UpdateCompletedPendingEvaluation moves a pair from the
 * pending table to the completed one, and the answers to an unfinished form are saved per
 * evaluation and object pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Domain.State;
using GalaSoft.MvvmLight.Messaging;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Views;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Downloads, stores and queries evaluation state for the current registrant. Every public call
    /// wraps failures in SolriTraFrameworkException, with CanSubmitSurvey's cancellation as the only
    /// exception.
    /// </summary>
    public class EvaluationsMediator : SolriTraBaseMediator
    {
        #region Properties

        /// <summary>
        /// Backing field for EvaluationCateogryMapping; it stays null until the getter first runs.
        /// </summary>
        private Dictionary<Guid, List<Category>> _evaluationCateogryMapping;

        public Dictionary<Guid, List<Category>> EvaluationCateogryMapping
        {
            get
            {
                // The getter creates an empty dictionary when needed, so reads never return null,
                // even after the setter has been given null.
                if (_evaluationCateogryMapping == null)
                {
                    _evaluationCateogryMapping = new Dictionary<Guid, List<Category>>();
                }

                return _evaluationCateogryMapping;
            }
            set { _evaluationCateogryMapping = value; }
        }

        #endregion

        public EvaluationsMediator(AggregateServices aggregateServices, IModelState<Configuration> configuration)
            : base(aggregateServices, configuration)
        {
            // Registers on the shared default messenger, so every
            // UpdateEvaluationOnScheduleChangeMessage sent through it reaches OnScheduleChanged on
            // this instance.
            Messenger.Default.Register<UpdateEvaluationOnScheduleChangeMessage>(this, OnScheduleChanged);
        }

        private void OnScheduleChanged(UpdateEvaluationOnScheduleChangeMessage scheduleChangeMsg)
        {
            // A schedule change refreshes only the pending list, at medium priority. The message's
            // content is not read, and completed evaluations stay as they were.
            BackgroundDataLoader.EnqueueBackgroundDataLoad(DownloadAndSaveSessionsToEvaluate,
                AsyncPriority.Medium);
        }

        /// <summary>
        /// Download and save pending and completed evaluations
        /// </summary>
        public void LoadEvaluationData()
        {
            // Both downloads are queued rather than awaited, so this returns before any data
            // arrives. Readers wait through EnsureDataLoaded instead.
            BackgroundDataLoader.EnqueueBackgroundDataLoad(DownloadAndSaveCompletedEvaluations,
                    AsyncPriority.High);

            BackgroundDataLoader.EnqueueBackgroundDataLoad(DownloadAndSaveSessionsToEvaluate,
                    AsyncPriority.High);
        }

        /// <summary>
        /// Get list of all retained sessions that have not been evaluated yet. If the list is empty 
        /// and evaluations have not been loaded yet, attempt to download them
        /// </summary>
        public async Task<List<PendingEvaluation>> GetPendingEvaluations()
        {
            try
            {
                // Ensure data has been loaded at least once
                await BackgroundDataLoader.EnsureDataLoaded<PendingEvaluation>();

                // A null result from the store becomes an empty list, so callers can use Count
                // without checking for null.
                return await DbMediator.GetAllWithChildrenAsync<PendingEvaluation>()
                    ?? new List<PendingEvaluation>();
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Gives the share of evaluations done, on a 0 to 100 scale, computed from the local
        /// tables.
        /// </summary>
        public async Task<double> EvaluationPercentage()
        {
            try
            {
                // Ensure data has been loaded at least once
                await BackgroundDataLoader.EnsureDataLoaded<PendingEvaluation, CompletedEvaluation>();

                // Each of these calls runs its own EnsureDataLoaded again and wraps its own
                // failures, so an error from them arrives here wrapped twice.
                var pendingEvaluations = await GetPendingEvaluations();
                var completedEvaluations = await GetCompletedEvaluations();
                // The cast to double comes before the division. Example: 3 completed and 1 pending
                // give 3.0 / 4 * 100 = 75. With both tables empty the division is 0.0 / 0, which
                // yields NaN rather than an exception.
                return ((double)completedEvaluations.Count/(completedEvaluations.Count + pendingEvaluations.Count)) *100;
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Get the corresponding evaluation for a topic
        /// </summary>
        /// <param name="topic">The topic to look up</param>
        public async Task<Evaluation> GetEvaluationForTopic(Topic topic)
        {
            try
            {
                // Get a list of session types with corresponding sessions
                var evaluations = await DbMediator.GetAllWithChildrenAsync<Evaluation>();
                
                // Compares the topic's TopicType with each evaluation's SessionTypeName and keeps
                // the first match. A topic with no match gets null without any further lookup.
                var sessionTypeEvaluation = evaluations.FirstOrDefault(ts =>
                    ts.SessionTypeName == topic.TopicType);

                if (sessionTypeEvaluation == null)
                {
                    return null;
                }

                // [1] Find the survey bridge entity to determine the survey id
                var eval = await DbMediator.GetWithChildrenAsync<Evaluation>(sessionTypeEvaluation.Id);

                var resultsList = new List<SessionTypeMapping>();
                var resultsListCategory = new List<Category>();
                foreach (var entry in EvaluationCateogryMapping)
                {
                    var mapping =
                        resultsList.FirstOrDefault(x => x.SessionTypeName == eval.SessionTypeName && entry.Key == x.Id);

                    if (mapping != null)
                    {
                        var category = entry.Value.Where(v => v.Id == mapping.CategoryId).FirstOrDefault();

                        // Add all 
                        if (category != null)
                            resultsListCategory.Add(category);
                    }
                }

                if (resultsList.Count > 0)
                {
                    var distinctResults = resultsList.Select(ts => new
                    {
                        ts.SessionTypeName
                    }).Distinct().ToList();

                    if (distinctResults.Count == 1)
                        eval.SessionTypeName = distinctResults.Select(dr => dr.SessionTypeName).FirstOrDefault();
                }

                //// check sessions categories against eval Categries
                //// if null return all session 
                if (resultsListCategory.Count == 0 || topic.CategoryIds == null)
                        return eval;

                //// if matching any category
                foreach (var entry in topic.CategoryIds)
                {
                    // Every category id on the topic must be among the collected categories. A
                    // single missing id makes the whole lookup return null.
                    if (!(resultsListCategory.Any(x => x.Id == entry.CategoryId)))
                        return null;
                }

                // Reached only when every category id on the topic was found.
                return eval;
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Get the evaluation by Id
        /// </summary>
        /// <param name="id">The id of the evalaution form</param>
        public async Task<Evaluation> GetEvaluation(Guid id)
        {
            try
            {
                // Reads the form and its child rows by id. No download is attempted first, so this
                // sees only what earlier loads stored.
                return await DbMediator.GetWithChildrenAsync<Evaluation>(id);
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Save the answered questions of an evaluation in progress
        /// </summary>
        /// <param name="questions">The list of questions to save</param>
        public async Task SaveEvaluationQuestions(List<SavedEvaluationQuestion> questions)
        {
            try
            {
                // Remove old ones
                var question = questions.FirstOrDefault();

                // The first question's EvaluationId and ObjectId decide which saved answers are
                // cleared, so every question passed in is expected to share that pair. Rows for
                // any other pair in the list are added without clearing older ones. An empty list
                // deletes nothing, and a null list throws and surfaces wrapped.
                if (question != null)
                {
                    await DbMediator.DeleteWhereAsync<SavedEvaluationQuestion>(x => x.EvaluationId == question.EvaluationId
                    && x.ObjectId == question.ObjectId, true);
                }

                // Runs after the delete, so once both steps succeed the stored answers for the
                // pair are exactly this list.
                await DbMediator.SaveEntitiesAsync(questions); // Save new ones              
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }    
        }

        public async Task<bool> HasStartedEvaluation(Guid evaluationId, Guid objectId)
        {
            try
            {
                var questions = await GetSavedEvaluationQuestions(evaluationId, objectId);

                // True once any answer for the pair has been saved through
                // SaveEvaluationQuestions. Failures from the inner call are already wrapped, so
                // they arrive wrapped twice.
                return (questions.Count > 0);
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public async Task<List<SavedEvaluationQuestion>> GetSavedEvaluationQuestions(Guid evaluationId, Guid objectId)
        {
            try
            {
                // Reads only the locally saved answers for the pair, with no download. A null
                // result becomes an empty list.
                return await DbMediator.QueryEntitiesAsync<SavedEvaluationQuestion>(
                    x => x.EvaluationId == evaluationId && x.ObjectId == objectId) 
                    ?? new List<SavedEvaluationQuestion>();
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Get a list of sessions that have been evaluated. If the list is empty and
        /// the user has not used the application yet, we will attempt to download them
        /// </summary>
        public async Task<List<CompletedEvaluation>> GetCompletedEvaluations()
        {
            try
            {
                // Ensure data has been loaded at least once
                await BackgroundDataLoader.EnsureDataLoaded<CompletedEvaluation>();

                var completedEvaluations = await DbMediator.GetAllWithChildrenAsync<CompletedEvaluation>()
                    ?? new List<CompletedEvaluation>();

                // Sorts newest first by Date. Both the download and
                // UpdateCompletedPendingEvaluation set Date from the device clock when the row is
                // written, not from the time the evaluation was submitted.
                return completedEvaluations
                    .OrderByDescending(x => x.Date)
                    .ToList();
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Check if the current user has evaluated the spcified object
        /// </summary>
        public async Task<bool> HasCompletedEvaluation(
            Guid evaluationId, Guid objectId, CancellationToken token)
        {
            try
            {
                // Cancellation is checked both before and after the query. The
                // OperationCanceledException is not caught separately here, so it surfaces wrapped
                // in SolriTraFrameworkException.
                token.ThrowIfCancellationRequested();

                // Looks only at the local table. A pair completed on the server but not yet
                // downloaded reports false.
                var completedEvaluation = await DbMediator.FirstOrDefaultAsync<CompletedEvaluation>(
                    x => x.EvaluationId == evaluationId && x.ObjectId == objectId);

                token.ThrowIfCancellationRequested();

                return completedEvaluation != null;
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Fetches the registrant's completed evaluations from the service, replaces the local
        /// table with them when any came back, and returns the projected list.
        /// </summary>
        public async Task<List<CompletedEvaluation>> DownloadAndSaveCompletedEvaluations()
        {
            try
            {
                // Joins the complete-program endpoint with the evaluation type constant. The
                // registrant key is sent as a request parameter.
                var url = $"{Constants.UserProgramComplete}/{Constants.UserProgramCompleteEvaluationType}";

                var parameters = new Dictionary<string, string>
                {
                    { "registrantkey", Configuration.Current.RegistrantKey }
                };

                var responseText = await ServiceProxy.GetJsonAsync(
                    url, parameters, BaseHeaders).ConfigureAwait(false);

                // A reply that cannot be deserialized gives null. The method then returns an empty
                // list without touching the table.
                var program = ProgramMediator.TryDeserialize<Framework.UserProgram>(responseText);

                var completedEvals = new List<CompletedEvaluation>();

                if (program != null)
                {
                    completedEvals = program.Data.Select(ev =>
                    {
                        // Joins the speakers' names with single spaces; for example, "X Y" and "Z
                        // W" give "X Y Z W". DefaultIfEmpty supplies one empty string, so
                        // Aggregate, which has no seed, does not throw for a topic with no
                        // speakers, and the subtitle is then empty.
                        var speakerNames = ev.ObjectData.Topic.Speakers
                            .Select(speaker => speaker.FullName).DefaultIfEmpty(string.Empty)
                            .Aggregate((current, next) => (current + " " + next));

                        // Date records the download time, so all rows from one download carry
                        // nearly the same timestamp.
                        return new CompletedEvaluation()
                        {
                            Title = ev.ObjectTitle,
                            Subtitle = speakerNames,
                            Type = ev.ObjectType,
                            ObjectId = ev.ObjectId,
                            Date = DateTime.Now,
                            EvaluationId = ev.Id
                        };
                    }).ToList();

                    // The table is replaced only when the reply held at least one entry. An empty
                    // reply leaves the previously stored completed rows in place, whereas the
                    // pending download clears its table regardless.
                    if (completedEvals.Count > 0)
                    {
                        // Clears all completed rows first, so entries the server no longer returns
                        // do not stay behind.
                        await DbMediator.DeleteWhereAsync<CompletedEvaluation>(x => true,
                            true).ConfigureAwait(false);

                        await DbMediator.SaveEntitiesAsync(completedEvals)
                            .ConfigureAwait(false);
                    }

                    return completedEvals;
                }

                return new List<CompletedEvaluation>();
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
           
        }

        /// <summary>
        /// Mark a pending evaluation as complete
        /// </summary>
        public async Task UpdateCompletedPendingEvaluation(Guid evaluationId, Guid objectId)
        {
            try
            {
                // Looks up the local pending row for the pair. Its title, subtitle and type are
                // copied into the new completed row.
                var pending = await DbMediator.FirstOrDefaultAsync<PendingEvaluation>(
                    x => x.EvaluationId == evaluationId && x.ObjectId == objectId);

                if (pending != null)
                {
                    // Remove Pending Evaluation
                    await DbMediator.DeleteEntityAsync(pending, true);

                    // The pending row is deleted before the completed row is saved. If the save
                    // fails, the pair is in neither table until the next download.
                    var completed = new CompletedEvaluation()
                    {
                        EvaluationId = evaluationId,
                        ObjectId = objectId,
                        Title = pending.Title,
                        Subtitle = pending.Subtitle,
                        Type = pending.Type,
                        Date = DateTime.Now
                    };

                    // Save the completed evaluation
                    await DbMediator.SaveEntityAsync(completed);
                }
                else
                {
                    // Get the list of completed evaluations to ensure there's no issues
                    await DownloadAndSaveCompletedEvaluations();
                }
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }            
        }

        public async Task<PostRequestResponse> CanSubmitSurvey(Guid objectGuid,
             Guid surveyGuid, CancellationToken token)
        {
            try
            {
               // The registrant key goes as a parameter, while the object and survey ids form the
               // JSON body.
               var parameters = new Dictionary<string, string>()
               {
                  { "registrantkey", Configuration.Current.RegistrantKey }
               };

                var postResult = await ServiceProxy.PostJsonAsync<PostRequestResponse>(
                    Constants.EvaluationsCanSubmit,
                        new { ObjectGUID = objectGuid, SurveyGUID = surveyGuid },
                        parameters, BaseHeaders, token);

                // Success is read only for logging. The full response is returned for the caller
                // to inspect.
                Log.Debug("CanSubmitSurvey {0} : {1}", objectGuid, postResult.Success);

                // Checked after the reply as well, so a cancellation that arrives once the
                // response is in still discards the result and throws.
                token.ThrowIfCancellationRequested();

                return postResult;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public async Task<bool> CanSaveEvaluation(Guid evaluationId, Guid objectId)
        {
            try
            {
                var pendingEvaluation = await DbMediator.FirstOrDefaultAsync<PendingEvaluation>(
                    x => x.EvaluationId == evaluationId && x.ObjectId == objectId);

                // True only while a pending row exists for the pair. Once
                // UpdateCompletedPendingEvaluation moves the row, or a download drops it, this
                // returns false.
                return (pendingEvaluation != null);
            }
            catch (Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Check if the current user is eligible for the prize
        /// </summary>
        /// <param name="objectId">The survey/evaluation to check eligibility for</param>
        public async Task<PostRequestResponse> PrizeWinnerLookup(Guid objectId)
        {
            try
            {
                var parameters = new Dictionary<string, string>()
                {
                  { "registrantkey", Configuration.Current.RegistrantKey }
                };

                // The body carries only ObjectId, and no cancellation token is passed, so the call
                // cannot be cancelled from here.
                var postResult = await ServiceProxy.PostJsonAsync<PostRequestResponse>(
                    Constants.PrizeWinnerLookup, 
                        new { ObjectId = objectId}, 
                        parameters, BaseHeaders);

                Log.Debug("PrizeWinnerLookup {0} : {1}", objectId, postResult.Success);

                return postResult;
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Submit a survey
        /// </summary>
        public async Task<PostRequestResponse> SubmitEvaluation(
            Guid objectGuid, Guid surveyGuid, Dictionary<string, string> answers)
        {
            try
            {
                // Adds the registrant key to the caller's own dictionary, which stays changed
                // after the call. If the dictionary already holds that key, Add throws and the
                // error surfaces wrapped.
                answers.Add("registrantkey", Configuration.Current.RegistrantKey);

                // The answers, now including the key, go as parameters, and the body holds only
                // the object and survey ids.
                var postResult = await ServiceProxy.PostJsonAsync<PostRequestResponse>(
                    Constants.EvaluationsSubmit,
                        new { ObjectGUID = objectGuid, SurveyGUID = surveyGuid },
                        answers, BaseHeaders);

                // Does not mark anything complete locally; UpdateCompletedPendingEvaluation does
                // that as a separate step.
                Log.Debug("SubmitEvaluation {0} : {1}", objectGuid, postResult.Success);

                return postResult;
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Get a list of pending sessions that have been retained. To avoid downloading the sessions the
        /// user has attended every time they open the app, we'll download the program schedule once and save
        /// the sessions to data. After that, we can check the progam schedule to see what has and has not
        /// been evalauted
        /// </summary>
        public async Task<List<PendingEvaluation>> DownloadAndSaveSessionsToEvaluate()
        {
            // Unlike the completed download, this uses the retained-program endpoint with the
            // survey type.
            try
            {
                var url = $"{Constants.UserProgramRetained}/{Constants.UserProgramSurveyType}";  

                var parameters = new Dictionary<string, string>
                {
                    { "registrantkey", Configuration.Current.RegistrantKey }
                };

                var responseText = await ServiceProxy.GetJsonAsync(
                    url, parameters, BaseHeaders).ConfigureAwait(false);

                // Null for an unreadable reply. That skips the delete below and returns an empty
                // list.
                var program = ProgramMediator.TryDeserialize<Framework.UserProgram>(responseText);

                var pendingEvals = new List<PendingEvaluation>();

                if (program != null)
                {
                    pendingEvals = program.Data.Select(ev =>
                    {
                        // Speaker names are joined the same way as for completed evaluations.
                        // Pending rows get no Date.
                        var speakerNames = ev.ObjectData.Topic.Speakers
                            .Select(speaker => speaker.FullName).DefaultIfEmpty(string.Empty)
                            .Aggregate((current, next) => (current + " " + next));

                        return new PendingEvaluation
                        {
                            Title = ev.ObjectTitle,
                            Subtitle = speakerNames,
                            Type = ev.ObjectType,
                            ObjectId = ev.ObjectId,
                            EvaluationId = ev.Id
                        };
                    }).ToList();

                    // The table is replaced wholesale whenever the reply was read, so sessions no
                    // longer pending leave it; an undeserializable reply leaves it untouched.
                    await DbMediator.DeleteWhereAsync<PendingEvaluation>(x => true, 
                        true).ConfigureAwait(false);

                    // After the delete, the table holds exactly the projected rows that are
                    // returned below.
                    await DbMediator.SaveEntitiesAsync(pendingEvals)
                        .ConfigureAwait(false);

                    return pendingEvals;
                }

                return new List<PendingEvaluation>();
            }
            catch(Exception e)
            {
                throw new SolriTraFrameworkException(
                    ExceptionMessages.GenericErrorMessage, e);
            }
          
        }
    }
}
