namespace SolriTra.Mobile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Albevo.Mobile.Core;
    using Albevo.Mobile.Domain.State;
    using GalaSoft.MvvmLight.Messaging;
    using Framework;

    /// <summary>
    /// Schedule mediator.
    /// </summary>
    public class ScheduleMediator : SolriTraBaseMediator
    {
        /// <summary>
        /// The last schedule hash.
        /// </summary>
        private int LastScheduleHash;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleMediator" /> class.
        /// </summary>
        ///
        /// <param name="aggregateServices"> The services.                        </param>
        /// <param name="configuration">     Information describing the state.    </param>
        public ScheduleMediator( AggregateServices aggregateServices, IModelState<Configuration> configuration )
        : base( aggregateServices, configuration )
        {
            // Registering here means every schedule add or remove message, including ones this
            // instance sends itself, updates the in-memory state and queues a reload.
            Messenger.Default.Register<ScheduleChangeMessage>( this, OnScheduleChanged );
        }

        /// <summary>
        ///     Loads and saves registrant schedule to background collection.
        /// </summary>
        public void LoadScheduleData()
        {
            // The load runs through the background loader at high priority, so callers of
            // GetRegistrantSchedule that await EnsureDataLoaded wait for this refresh instead of
            // reading a half-written cache.
            BackgroundDataLoader.EnqueueBackgroundDataLoad<RegistrantSchedule>(
                () =>
                {
                    return this.GetAndSaveRegistrantSchedule( false );
                },
                AsyncPriority.High
            );
        }

        /// <summary>
        /// Gets get and save registrant schedule in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <param name="force"> (Optional) the force. </param>
        ///
        /// <returns>
        /// A Task&lt;RegistrantSchedule&gt;
        /// </returns>
        public async Task<RegistrantSchedule> GetAndSaveRegistrantSchedule( bool force = false )
        {
            try
            {
                var parms = new Dictionary<string, string>
                {
                   { "registrantkey", this.Configuration.Current.RegistrantKey },
                   { "sessions", "true" },
                   { "meetings", "true" },
                   { "appointments", "true" },
                   { "minpublishstatus", "1" }
                };

                var dataResult = await this.ServiceProxy.ReturnServiceModel<Framework.RegistrantSchedule>(
                    Constants.RegistrantScheduleGetEndpoint,
                    parms,
                    this.BaseHeaders ).ConfigureAwait( false );

                RegistrantSchedule result = null;

                // The hash check compares against an in-memory value that starts at zero on each
                // instance, so the first fetch after construction refreshes the cache unless the
                // service hash happens to be zero; force skips the comparison and always rewrites
                // the cache.
                if( force || ( dataResult.DataHash != LastScheduleHash ))
                {

                    if (!force)
                        Log.Info("SCHEDULE HASH CHANGE FOUND, SAVING AND RETURNING UPDATED SCHEDULE");

                    var model = AutoMapper.Mapper.Map<RegistrantSchedule>( dataResult.Result );

                    //Note that this is intentional and saves time spent trying to compare all of the schedule detail
                    await Task.WhenAll
                    (
                        DbMediator.DeleteAllEntitiesAsync<RegistrantScheduleTopic>( false ),
                        DbMediator.DeleteAllEntitiesAsync<RegistrantMeeting>( false )
                    );

                    // The parent schedule rows are deleted only after both child tables are empty,
                    // so no child row is left pointing at a deleted parent.
                    await DbMediator.DeleteAllEntitiesAsync<RegistrantSchedule>( false );

                    await DbMediator.SaveEntityWithChildrenAsync( model );

                    // The shared app state is replaced under the same async lock that
                    // OnScheduleChanged takes, so a schedule-change handler never reads a model
                    // that is half swapped.
                    using( await AsyncLocker.LockAsync() )
                        AppState.SetCurrent(model);

                    // The hash is stored only after the save and state update succeed; if any
                    // earlier step throws, the next call still sees a change and retries the full
                    // refresh.
                    LastScheduleHash = dataResult.DataHash;

                    // Listeners that depend on the schedule are notified only when the cache was
                    // actually rewritten, not on the cached path.
                    Messenger.Default.Send(new UpdateEvaluationOnScheduleChangeMessage());

                    result = model;
                }
                else
                {
                    Log.Info("NO SCHEDULE HASH CHANGE, RETURNING CACHED SCHEDULE");

                    // The cached path reads back from the local database, so the result carries
                    // whatever the last successful refresh saved, or null if nothing was ever
                    // saved.
                    result = await GetSavedRegistrantSchedule().ConfigureAwait(false);
                    //Note that we did NOT need set to the current app state
                    //as the call chain will do that if required
                }

                return result;

            } catch( Exception e ) {
                // Every failure, including network and database errors, surfaces as the same
                // framework exception with the original kept as the inner exception.
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Gets registrant schedule in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <returns>
        /// The registrant schedule.
        /// </returns>
        public async Task<RegistrantSchedule> GetRegistrantSchedule()
        {
            try
            {
                await BackgroundDataLoader.EnsureDataLoaded<RegistrantSchedule>().ConfigureAwait( false );

                var model = await DbMediator.FirstOrDefaultAsync<RegistrantSchedule>().ConfigureAwait( false );

                // A null model means no schedule has been cached yet; children are loaded only
                // when a row exists, and callers must handle null.
                if (model != null)
                    await DbMediator.GetChildrenAsync<RegistrantSchedule>( model ).ConfigureAwait( false );

                return model;
            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Gets get upcoming registrant schedule count in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <param name="withinHours"> The within hours. </param>
        ///
        /// <returns>
        /// A Task&lt;int&gt;
        /// </returns>
        public async Task<int> GetUpcomingRegistrantScheduleCount( double withinHours )
        {
            try
            {
                var model = await GetRegistrantSchedule();

                if ( model != null )
                {
                    // Every topic starting before now plus withinHours counts, including ones
                    // already past; for example, withinHours 2 at 10:00 counts a 09:00 topic and
                    // an 11:30 topic but not a 12:30 one.
                    var topics = model.Topics.Where(t => t.Start < DateTime.Now.AddHours(withinHours) ).ToList();
                    return topics.Count;
                }
                // With no cached schedule the count is zero rather than an error.
                return 0;

            } catch ( Exception e )
            {
                throw new SolriTraFrameworkException( ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Gets get saved registrant schedule in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <returns>
        /// The saved registrant schedule.
        /// </returns>
        private async Task<RegistrantSchedule> GetSavedRegistrantSchedule()
        {
            try
            {
                // Reads the cache without waiting on the loader: the cached path of
                // GetAndSaveRegistrantSchedule runs inside the loader's own RegistrantSchedule load.
                var model = await DbMediator.FirstOrDefaultAsync<RegistrantSchedule>().ConfigureAwait( false );

                if( model != null )
                    await DbMediator.GetChildrenAsync<RegistrantSchedule>( model ).ConfigureAwait( false );

                return model;
            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Gets sessions for date in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <param name="date"> The date. </param>
        ///
        /// <returns>
        /// The sessions for date.
        /// </returns>
        public async Task<IEnumerable<Topic>> GetSessionsForDate( DateTime date )
        {
            try
            {
                var model = await GetRegistrantSchedule();

                // The comparison is against the whole date value, so a date argument carrying a
                // time of day matches nothing. The query is deferred and runs when the caller
                // enumerates it, outside this try block. With no schedule cached there are none.
                return model == null ? Enumerable.Empty<Topic>() : model.Topics.Where(t => t.Start.Date == date );

            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Gets meetings for date in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <param name="date"> The date. </param>
        ///
        /// <returns>
        /// The meetings for date.
        /// </returns>
        public async Task<IEnumerable<RegistrantMeeting>> GetMeetingsForDate( DateTime date )
        {
            try
            {
                var model = await GetRegistrantSchedule();

                // As with sessions, the date argument must be a midnight value to match, and the
                // filter is evaluated lazily by the caller.
                return model == null ? Enumerable.Empty<RegistrantMeeting>() : model.Meetings.Where(t => t.Start.Date == date );

            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Adds session to schedule in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <param name="session"> The session. </param>
        ///
        /// <returns>
        /// A Task&lt;PostRequestResponse&gt;
        /// </returns>
        public async Task<PostRequestResponse> AddSessionToSchedule( Topic session )
        {
            try
            {
                var parms = new Dictionary<string, string>
                {
                    {"registrantkey", Configuration.Current.RegistrantKey}
                };

                var result = await ServiceProxy.PostJsonAsync<PostRequestResponse>(
                    Constants.RegistrantScheduleAddEndpoint,
                    session.Id.ToString(),
                    parms,
                    BaseHeaders );

                // The flag mirrors the service answer, so a failed add leaves the session marked
                // as not scheduled.
                session.AddedToSchedule = result.Success;

                if (result.Success)
                {
                    Messenger.Default.Send( new ScheduleChangeMessage { ScheduleChangeType = ScheduleChangeType.Add, Topic = session });
                }

                // The service message is always replaced with one of two local messages, also on
                // success, so callers should read Success rather than the message text.
                result.Message = result.Message.Contains("does not allow scheduling", StringComparison.CurrentCultureIgnoreCase)
                    ? ExceptionMessages.NoSchedulingAllow
                    : ExceptionMessages.GenericErrorMessage;

                return result;
            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Removes the session from schedule in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <param name="session"> The session. </param>
        ///
        /// <returns>
        /// A Task&lt;PostRequestResponse&gt;
        /// </returns>
        public async Task<PostRequestResponse> RemoveSessionFromSchedule( Topic session )
        {
            try
            {
                var parms = new Dictionary<string, string>
                {
                    { "registrantkey", Configuration.Current.RegistrantKey }
                };

                var result = await ServiceProxy.PostJsonAsync<PostRequestResponse>(
                    Constants.RegistrantScheduleRemoveEndpoint,
                    session.Id.ToString(),
                    parms,
                    BaseHeaders );

                if (result != null)
                {
                    // A failed removal keeps the previous flag so the session still shows as
                    // scheduled.
                    session.AddedToSchedule = result.Success ? false : session.AddedToSchedule;

                    if (result.Success)
                    {
                        // The local row is deleted before the change message is sent, so a reload
                        // started by the handler cannot read the removed topic back from the
                        // cache.
                        await DbMediator.DeleteWhereAsync<RegistrantScheduleTopic>(x => x.Id == session.Id, false);
                        Messenger.Default.Send( new ScheduleChangeMessage { ScheduleChangeType = ScheduleChangeType.Remove, Topic = session });
                    }

                    result.Message = result.Message.Contains("does not allow scheduling", StringComparison.CurrentCultureIgnoreCase)
                        ? ExceptionMessages.NoSchedulingAllow
                        : ExceptionMessages.GenericErrorMessage;
                }

                return result;
            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

        /// <summary>
        /// Executes the 'schedule changed' action.
        /// </summary>
        ///
        /// <param name="scheduleChangeMsg"> Message describing the schedule change. </param>
        public async void OnScheduleChanged( ScheduleChangeMessage scheduleChangeMsg )
        {
            // This handler is async void, so an exception thrown here is not observed by the
            // sender of the message.
            RegistrantSchedule appData;

            using ( await AsyncLocker.LockAsync() )
                appData = AppState.GetCurrent<RegistrantSchedule>();

            // Any change type other than Add is treated as a removal.
            if (scheduleChangeMsg.ScheduleChangeType == ScheduleChangeType.Add)
            {
                var topic = AutoMapper.Mapper.Map<Topic, RegistrantScheduleTopic>(scheduleChangeMsg.Topic);
                appData.Topics.Add(topic);
            }
            else
            {
                var topic = appData.Topics.FirstOrDefault(t => t.Id == scheduleChangeMsg.Topic.Id);
                if (topic != null)
                    appData.Topics.Remove(topic);
            }

            // After patching the in-memory copy for an immediate view, a background fetch
            // reconciles with the service; the hash check there decides whether the database is
            // rewritten.
            LoadScheduleData();
        }

        /// <summary>
        /// Gets internet calendar URL in an asynchronous operation.
        /// </summary>
        ///
        /// <exception cref="SolriTraFrameworkException"> Thrown when an SolriTra Framework
        ///                                                 error condition occurs. </exception>
        ///
        /// <returns>
        /// The internet calendar URL.
        /// </returns>
        public async Task<string> GetInternetCalendarURL()
        {
            try
            {
                var parms = new Dictionary<string, string>
                {
                    {"registrantkey", Configuration.Current.RegistrantKey}
                };

                var result = await ServiceProxy.GetJsonAsync<PostRequestResponse>(
                    Constants.InternetCalendarEndPoint, parms, BaseHeaders );

                // The calendar feed address is carried in the Id field of the response result.
                return result.Result.Id;
            }
            catch( Exception e )
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e );
            }
        }

    }
}
