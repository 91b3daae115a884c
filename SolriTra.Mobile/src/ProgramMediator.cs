/*
 * Downloads conference program data (the program record, days, categories, sessions, speakers,
 * agenda, evaluations, documents, timeslots, rooms and HTML pages) through ServiceProxy, stores
 * most of it in the local database through DbMediator, and answers the app's queries from that
 * store. GetInitialProgramData queues and awaits the program, days and categories;
 * LoadRemainingProgramData and ReloadProgramData queue the other downloads on BackgroundDataLoader
 * without waiting. Most read methods first await BackgroundDataLoader.EnsureDataLoaded for their
 * entity type and then query the database. The schedule-builder section of Configuration supplies
 * the category filters and display titles, and TopicTracks keeps each topic's track list in memory
 * between calls. Most methods rethrow any failure as SolriTraFrameworkException with the generic
 * message and the original exception inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections;
using System.Threading.Tasks;

using Albevo.Mobile.Core;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Domain.State;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

using AutoMapper;
using SQLite.Net;
using SQLite.Net.Attributes;
using Flurl.Http;
using System.Linq.Expressions;
using Newtonsoft.Json;

using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile {
    /// <summary>
    /// Sits between the remote service, the local database, the app state and the configuration for
    /// program data; the base class supplies ServiceProxy, DbMediator, BaseHeaders, Configuration
    /// and AggregateServices.
    /// </summary>
    public class ProgramMediator : SolriTraBaseMediator {
        public ProgramMediator(AggregateServices aggregateServices, IModelState<Configuration> configuration)
        : base(aggregateServices, configuration) { }

        /// <summary>
        /// Maps a topic id to that topic's track categories. Entries are added only by
        /// GetTracksForTopic and nothing in this class removes them, so assigning a new dictionary
        /// through the setter is the way to drop them.
        /// </summary>
        Dictionary<Guid, List<Category>> _topicTracks;
        public Dictionary<Guid, List<Category>> TopicTracks {
            get { 
                // The getter creates the dictionary on first use, so callers never get null from
                // it, even after null has been assigned through the setter.
                if(_topicTracks == null) {
                    _topicTracks = new Dictionary<Guid, List<Category>>();
                }
                return _topicTracks;
            }
            set { _topicTracks = value; }
        }

        /// <summary>
        /// Always goes to the network and maps the service's Framework.Program onto the domain
        /// Program. It neither stores the result in the database nor sets it in the app state;
        /// GetProgram does the latter.
        /// </summary>
        public async Task<Program> GetUpdatedProgram() {
            try {
                return await ServiceProxy.Get<SolriTra.Mobile.Framework.Program, Program>(Constants.ProgramEndpoint, null, BaseHeaders).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Looks for the program in three places in turn: the in-memory app state, then the first
        /// Program row in the database, then the network through GetUpdatedProgram.
        /// </summary>
        public async Task<Program> GetProgram() {
            try {
                var program = AggregateServices.AppState.GetCurrent<Program>();
                if(program == null) {
                    program = await DbMediator.FirstOrDefaultAsync<Program>().ConfigureAwait(false);
                    if(program == null) {
                        program = await GetUpdatedProgram();
                    }
                    // Runs for a result taken from the database or from the network, so later
                    // calls are answered from memory. A program fetched from the network here is
                    // not written to the database.
                    AggregateServices.AppState.SetCurrent(program);
                }
                return program;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// The task is returned without await, so this catch only sees exceptions raised while the
        /// call is being started. Failures inside the task reach the awaiting caller unwrapped. The
        /// same holds for GetEvaluations and GetDocuments.
        /// </summary>
        public Task<List<Agenda>> GetAgenda() {
            try {
                return ServiceProxy.GetList<SolriTra.Mobile.Framework.Agenda, Agenda>(Constants.AgendaEndpoint, null, BaseHeaders, false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        public Task<List<Evaluation>> GetEvaluations() {
            try {
                return ServiceProxy.GetList<SolriTra.Mobile.Framework.Evaluation, Evaluation>(Constants.EvaluationEndpoint, null, BaseHeaders, true);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Downloads the sessions with their extra info and unwraps the list from the "Results"
        /// member of ProgramTopicsRoot. It then replaces the stored topics and their link rows.
        /// </summary>
        public async Task<List<Topic>> GetSessions() {
            try {
                Dictionary<string, string> data = new Dictionary<string, string>();
                // Only one page is requested, with pagesize 1000.
                data.Add("pagesize", "1000");
                data.Add("includeinfo", "true");

                var topics = await ServiceProxy.ReturnInnerList<ProgramTopicsRoot, Topic>(Constants.TopicEndpoint, "Results", data, BaseHeaders);

                // The speaker, category and item-info link rows are cleared before the topics are
                // saved with their children, so links from an earlier download do not remain
                // beside the new ones. The download comes first, so a failed request leaves the
                // stored data as it was.
                await DbMediator.DeleteAllEntitiesAsync<TopicSpeaker>(false).ConfigureAwait(false);
                await DbMediator.DeleteAllEntitiesAsync<TopicCategory>(false).ConfigureAwait(false);
                await DbMediator.DeleteAllEntitiesAsync<TopicItemInfo>(false).ConfigureAwait(false);

                await DbMediator.SaveEntitiesWithChildrenAsync<Topic>(topics).ConfigureAwait(false);

                return topics;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Reads a JSON reply (text, or the object ServiceProxy.GetJsonAsync returns) as T; null when it does not fit.
        /// </summary>
        public static T TryDeserialize<T>(object json) where T : class {
            try {
                // A string is parsed as it stands. Any other object is first written out as JSON
                // and then read back as T, so an already parsed JSON object converts too. Only
                // JsonException becomes null; other exceptions propagate. A null input serializes
                // to "null" and so also yields null.
                return JsonConvert.DeserializeObject<T>(json as string ?? JsonConvert.SerializeObject(json));
            }
            catch(JsonException) {
                return null;
            }
        }
        public Task GetUpdatedSessions() {
            throw new NotImplementedException("http://api.vendor.example/n.n/program/sessionchanges");
        }
        /// <summary>
        /// Searches the sessions online for keyword, one page at a time, sorted by start and
        /// without the extra info. Unlike GetSessions, the results are not written to the database.
        /// </summary>
        public async Task<List<Topic>> SearchSessionsFromAPI(string keyword, int page, int pageSize) {
            try {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("page", page.ToString());
                data.Add("pagesize", pageSize.ToString());
                data.Add("keyword", keyword);
                data.Add("includeinfo", "false");
                data.Add("sort", "start");

                return await ServiceProxy.ReturnInnerList<ProgramTopicsRoot, Topic>(Constants.TopicEndpoint, "Results", data, BaseHeaders).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// When deleteOld is true, stored Speaker rows are deleted after the download succeeds. The
        /// SpeakerTopic and SpeakerCategory link rows are cleared on every call before the new
        /// speakers are saved with their children.
        /// </summary>
        public async Task<List<Speaker>> GetSpeakers (bool deleteOld = false) {
            try {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("pagesize", "1000");

                List<Speaker> speakers = await ServiceProxy.ReturnInnerList<SpeakersRoot, Speaker>(Constants.SpeakersEndpoint, "Results", data, BaseHeaders);

                if(deleteOld == true){ await DbMediator.DeleteAllEntitiesAsync<Speaker>(true).ConfigureAwait(false);}
                await DbMediator.DeleteAllEntitiesAsync<SpeakerTopic>(false);
                await DbMediator.DeleteAllEntitiesAsync<SpeakerCategory>(false);

                await DbMediator.SaveEntitiesWithChildrenAsync<Speaker>(speakers).ConfigureAwait(false);

                return speakers;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public async Task<List<ProgramDay>> GetProgramDays() {
            try{
                return await ServiceProxy.GetList<SolriTra.Mobile.Framework.ProgramDay, ProgramDay>(Constants.DaysEndpoint, null, BaseHeaders, true).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public async Task<List<Category>> GetCategories (bool deleteOld = false) {
            try{
                List<Category> categories = await ServiceProxy.ReturnList<SolriTra.Mobile.Framework.Category, Category>(Constants.CategoriesEndpoint, null, BaseHeaders).ConfigureAwait(false);
                // The category named exactly "Track" is the parent of the tracks. Each direct
                // child gets the ColorBank colour at its position in the downloaded list: for
                // example, the third track gets ColorBank[2]. Colours therefore follow the order
                // the service returns.
                Category trackParentCategory = categories.FirstOrDefault(ts => ts.Name == "Track");
                if (trackParentCategory != null) {
                    var tracks = categories.Where(ts => ts.ParentCategoryId == trackParentCategory.Id).ToList();
                    for (int i = 0; i < tracks.Count; i++) {
                        var track = tracks[i];
                        track.HexColorCode = Framework.Colors.TrackColors.ColorBank[i];
                    }
                }

                // Old categories are removed only when deleteOld is true and only after the
                // download has succeeded. Otherwise the new categories are saved over the existing
                // rows.
                if(deleteOld == true){ await DbMediator.DeleteAllEntitiesAsync<Category>(true).ConfigureAwait(false);}
                await DbMediator.SaveEntitiesWithChildrenAsync<Category>(categories).ConfigureAwait(false);

                return categories;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public async Task<List<Timeslot>> GetTimeslots() {
            try{
                return await ServiceProxy.GetList<SolriTra.Mobile.Framework.Timeslot, Timeslot>(Constants.TimeslotsEndpoint, null, BaseHeaders, true).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        public async Task<List<Room>> GetRooms() {
            try{
                return await ServiceProxy.GetList<SolriTra.Mobile.Framework.Room, Room>(Constants.RoomsEndpoint, null, BaseHeaders, true).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public Task<List<Document>> GetDocuments() {
            try{
                return ServiceProxy.GetInnerList<DocumentsRoot,Document>(Constants.DocumentEndpoint, "Results", null, BaseHeaders, true); 
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Fetches the FAQ, event-info and resources pages one after another, each with the
        /// registrant key. The stored HTML content is deleted and replaced only after all three
        /// requests succeed.
        /// </summary>
        public async Task<List<HtmlContent>> FetchHtmlContentFromAPI() {
            try {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add(Constants.RegistrantKeyParam, Configuration.Current.RegistrantKey);
                List<HtmlContent> htmlContent = new List<HtmlContent>();
                htmlContent.Add(await ServiceProxy.Get<SolriTra.Mobile.Framework.HtmlContent, HtmlContent>(Constants.AppFaqsEndpoint, data, BaseHeaders));
                htmlContent.Add(await ServiceProxy.Get<SolriTra.Mobile.Framework.HtmlContent, HtmlContent>(Constants.AppEventInfoEndpoint, data, BaseHeaders));
                htmlContent.Add(await ServiceProxy.Get<SolriTra.Mobile.Framework.HtmlContent, HtmlContent>(Constants.AppResourcesEndpoint, data, BaseHeaders));
                await DbMediator.DeleteAllEntitiesAsync<HtmlContent>(true);
                await DbMediator.SaveEntitiesWithChildrenAsync<HtmlContent>(htmlContent);
                return htmlContent;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public Task GetInitialProgramData() {
            // GetCategories is wrapped in a lambda because a method with an optional parameter
            // cannot be converted as a method group to a parameterless delegate.
            var tasksToDo = new List<Task>{
                BackgroundDataLoader.EnqueueDataLoad(GetUpdatedProgram, AsyncPriority.Highest),
                BackgroundDataLoader.EnqueueDataLoad(GetProgramDays, AsyncPriority.Highest),
                BackgroundDataLoader.EnqueueDataLoad(()=>GetCategories(), AsyncPriority.Highest)
            };
            // Completes when all three Highest-priority loads complete. If any of them fails, the
            // combined task fails.
            return Task.WhenAll(tasksToDo);
        }
        /// <summary>
        /// Queues the rest of the startup downloads and returns at once without waiting for them.
        /// Agenda and sessions are queued at High priority, the rest at Low.
        /// </summary>
        public void LoadRemainingProgramData() {
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetAgenda, AsyncPriority.High);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetSessions, AsyncPriority.High);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(()=>GetSpeakers(), AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetEvaluations, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetDocuments, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(FetchHtmlContentFromAPI, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetTimeslots, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetRooms, AsyncPriority.Low);
        }

        /// <summary>
        /// Queues every download again without waiting, with program days at the lowest priority.
        /// Speakers and categories are loaded with deleteOld left false, so their old rows are not
        /// deleted first.
        /// </summary>
        public void ReloadProgramData() {
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetAgenda, AsyncPriority.High);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetSessions, AsyncPriority.High);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetUpdatedProgram, AsyncPriority.High);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetEvaluations, AsyncPriority.High);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(()=>GetCategories(), AsyncPriority.Medium);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetTimeslots, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetRooms, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(()=>GetSpeakers(), AsyncPriority.Medium);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetDocuments, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(FetchHtmlContentFromAPI, AsyncPriority.Low);
            BackgroundDataLoader.EnqueueBackgroundDataLoad(GetProgramDays, AsyncPriority.Lowest);
        }

        /// <summary>
        /// Loads the topic's speaker link rows only if they are not yet on the object. It waits for
        /// speakers to be loaded, then returns the speakers whose Id equals a link's SpeakerId.
        /// </summary>
        public async Task<List<Speaker>> GetSpeakersForTopic(Topic topic) {
            try {
                if(topic.SpeakerIds == null) {
                    await DbMediator.GetChildAsync<Topic>(topic, "SpeakerIds", recursive:true);    
                }
                await BackgroundDataLoader.EnsureDataLoaded<Speaker>();

                return await DbMediator.GetEntitiesInListAsync<Speaker, TopicSpeaker>("Id", topic.SpeakerIds, ts => ts.SpeakerId);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        public async Task<List<Category>> GetTracksForTopicId(Guid topicId) {    
            try{

                var fullTopic = await this.DbMediator.GetWithChildrenAsync<Topic>(topicId);
                // A topic id that is not in the database yields an empty list, not null.
                return fullTopic != null ? await GetTracksForTopic(fullTopic) : new List<Category>();
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Answers from TopicTracks when it can. Otherwise it finds the "Track" parent category,
        /// reads all of its child categories, keeps the topic's category links that point to one of
        /// those children, and reads the matching categories.
        /// </summary>
        public async Task<List<Category>> GetTracksForTopic(Topic topic) {    
            try{
                List<Category> allTrackCategories = new List<Category>();

                // check if we allready have this topics tracks loaded...
                if(TopicTracks.TryGetValue(topic.Id, out allTrackCategories) == false){
                    // if not, get them.
                    allTrackCategories = new List<Category>();
                    var trackParentCategory = await DbMediator.FirstOrDefaultAsync<Category>(ts => (ts.Name == "Track"));


                    // Without a "Track" parent category the result is an empty list that is not
                    // cached, so the next call queries the database again.
                    if(trackParentCategory != null){
                        var allTracks = await DbMediator.QueryEntitiesAsync<Category>(ts => ts.ParentCategoryId == trackParentCategory.Id);

                        if(topic.CategoryIds == null) {
                            await DbMediator.GetChildAsync<Topic>(topic, "CategoryIds", recursive:true);    
                        }

                        if(allTracks != null){
			                var topicTracks = topic.CategoryIds.Where(x => allTracks.Any(t => t.Id == x.CategoryId));

			                allTrackCategories = await DbMediator.GetEntitiesInListAsync<Category, TopicCategory> ( "Id",
			                                                                                                       topicTracks,
			                                                                                                       ts => ts.CategoryId);
			                                                                                                       
			                // The list is cached only on this path. Later calls for the same topic
			                // return the same list instance without reading the database.
			                TopicTracks[topic.Id] = allTrackCategories;
			            }
                    }               
                }


                return allTrackCategories;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Loads the topic's Documents child only when it is not yet set, then returns the list
        /// held on the topic object.
        /// </summary>
        public async Task<List<TopicDocument>> GetDocumentsForTopic(Topic topic) {
            try {
                if(topic.Documents == null) {
                    await DbMediator.GetChildAsync<Topic>(topic, "Documents", recursive:true);    
                }
                return topic.Documents;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Fills topic.Info in place when missing and returns nothing; callers read the field
        /// afterwards.
        /// </summary>
        public async Task GetItemInfoForTopic(Topic topic) {
            try {
                if(topic.Info == null) {
                    await DbMediator.GetChildAsync<Topic>(topic, "Info", recursive:true);    
                }
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Returns the SystemIds of the schedule's category filters, sorted by Order. It returns
        /// null, not an empty list, when the configuration, the schedule module, its Values or its
        /// CategoryFilters are absent.
        /// </summary>
        public List<string> GetCategoryFilterIds() {
            try{
                if (Configuration.Exists) {
                    var schedule = Configuration.Current.Modules.Schedulebuilder.FirstOrDefault(s => s.Name == FilterSystemId.Schedule);
                    if (schedule != null && schedule.Values != null && schedule.Values.CategoryFilters != null) {
                        return schedule.Values.CategoryFilters.OrderBy(c => c.Order).Select(c => c.SystemId).ToList();
                    }
                }
                return null;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Uses the same lookup and the same Order sort as GetCategoryFilterIds, so the title at
        /// each index belongs to the id at that index.
        /// </summary>
        public List<string> GetCategoryFilterTitles() {
            try {
                if (Configuration.Exists) {
                    var schedule = Configuration.Current.Modules.Schedulebuilder.FirstOrDefault(s => s.Name == FilterSystemId.Schedule);
                    if (schedule != null && schedule.Values != null && schedule.Values.CategoryFilters != null) {
                        return schedule.Values.CategoryFilters.OrderBy(c => c.Order).Select(c => c.Name).ToList();
                    }
                }
                return null;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Resolves FilterMediator from the SimpleIoc container and passes it the configured filter
        /// ids, which may be null.
        /// </summary>
        async Task<List<Category>> GetScheduleBuilderFilters() {
            try {
                List<string> filterIds = GetCategoryFilterIds();
                FilterMediator filtermediator = SimpleIoc.Default.GetInstance<FilterMediator>();
                return await filtermediator.GetFilterList(filterIds);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Switches off every filter category that is On and saves only those. It returns true if
        /// at least one was changed, and false otherwise.
        /// </summary>
        public async Task<bool>ResetAllFilters() {
            try {
                var categories = await GetScheduleBuilderFilters();
                var activeCategories = (from f in categories where f.On == true select f).ToList();
                if (activeCategories != null && activeCategories.Count > 0) {
                    foreach (var cat in activeCategories) {
                        cat.On = false;
                    }
                    await DbMediator.SaveEntitiesAsync(activeCategories);
                    return true;
                }
                return false;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        #region Get Agenda's
        public async Task<List<Agenda>> GetAllAgenda() {
            try{
                await BackgroundDataLoader.EnsureDataLoaded<Agenda>();
                return await DbMediator.GetAllWithChildrenAsync<Agenda>().ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Counts agenda items that overlap the window from now to now plus withinHours, in local
        /// time. For example, with 2 hours at 10:00, an item from 09:30 to 10:15 counts, one
        /// starting at 11:59 counts, and one starting at 12:00 does not.
        /// </summary>
        public async Task<int> GetUpcomingAgendaItemsCount(double withinHours) {
            try{
                var now = DateTime.Now;
                var future = now.AddHours(withinHours);
                List<Agenda> agenda = await GetAgendaItemsWhere(x => ((x.Finish > now) && (x.Start < future))).ConfigureAwait(false);
                return agenda.Count;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Returns the configured venue list itself, or a new empty list when the configuration has
        /// none.
        /// </summary>
        public List<VenueItem> GetVenueItems() {
            try{
                List<VenueItem> venue = new List<VenueItem>();
                if (Configuration.Exists) {
                    var generalInfo= Configuration.Current.Modules.GeneralInfo.FirstOrDefault(s => s.Name == FilterSystemId.GeneralInfo);
                    if (generalInfo != null && generalInfo.Values != null && generalInfo.Values.Venues != null) {
                        venue = generalInfo.Values.Venues;
                    }
                }
                return venue;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Returns the first venue marked IsPrimary, or null when there is none or no venues are
        /// configured.
        /// </summary>
        public VenueItem GetPrimaryVenueItem() {
            try{
                List<VenueItem> venue = new List<VenueItem>();
                if (Configuration.Exists) {
                    var generalInfo= Configuration.Current.Modules.GeneralInfo.FirstOrDefault(s => s.Name == FilterSystemId.GeneralInfo);
                    if (generalInfo != null && generalInfo.Values != null && generalInfo.Values.Venues != null) {
                        venue = generalInfo.Values.Venues;
                    }
                }
                return venue.Where(t => t.IsPrimary).FirstOrDefault();
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Selects items starting from date, inclusive, up to one day later, exclusive. A midnight
        /// value gives that whole calendar day; a value at 09:00 gives 09:00 to 09:00 the next day.
        /// </summary>
        public Task<List<Agenda>> GetAgendaItemsForDate(DateTime date) {
            try{
                var next = date.AddDays(1);
                return GetAgendaItemsWhere(a => ((a.Start >= date) && (a.Start < next)));
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// The shared query path for agenda items: it waits for agenda data to be loaded, then runs
        /// the expression against the database.
        /// </summary>
        public async Task<List<Agenda>> GetAgendaItemsWhere(Expression<Func<Agenda, bool>> where) {
            try{
                await BackgroundDataLoader.EnsureDataLoaded<Agenda>();
                return await DbMediator.QueryEntitiesAsync<Agenda>(where).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        #endregion Get Agenda's

        #region Get Program Days
        /// <summary>
        /// Reads straight from the database without EnsureDataLoaded and sorts the days by
        /// DateIndex.
        /// </summary>
        public async Task<List<ProgramDay>> GetAllProgramDays() {
            try {
                List<ProgramDay> programDays = await DbMediator.GetAllWithChildrenAsync<ProgramDay>().ConfigureAwait(false);
                return programDays.OrderBy(d => d.DateIndex).ToList();
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        #endregion Get Program Days

        #region Get Topics
        public async Task<List<Topic>> GetAllTopics() {
            try {
                await BackgroundDataLoader.EnsureDataLoaded<Topic>();
                return await DbMediator.GetAllWithChildrenAsync<Topic>().ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        public async Task<List<Topic>> GetTopicsWhere(Expression<Func<Topic, bool>> where) {
            try {
                await BackgroundDataLoader.EnsureDataLoaded<Topic>();
                return await DbMediator.QueryEntitiesAsync<Topic>(where).ConfigureAwait(false);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Uses the same overlap rule as GetUpcomingAgendaItemsCount, applied to topics.
        /// </summary>
        public async Task<int> GetUpcomingTopicsCount(double withinHours) {
            try{
                var now = DateTime.Now;
                var future = now.AddHours(withinHours);
                List<Topic> topics = await GetTopicsWhere(x => ((x.Finish > now) && (x.Start < future))).ConfigureAwait(false);
                return topics.Count;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Page pageNumber (from 0) of the filtered topics in start order, pageSize per page.
        /// </summary>
        public async Task<List<Topic>> GetFilteredTopicsByPage(int pageNumber, int pageSize) {
            try{
                await BackgroundDataLoader.EnsureDataLoaded<Topic>();

                List<Category> filters = await GetScheduleBuilderFilters();
                var whatsOnList = await GetFilteredTopics().ConfigureAwait(false);
                // Sorting and paging happen in memory over the whole filtered list. For example,
                // pageNumber 2 with pageSize 20 skips 40 topics and returns the next 20.
                return whatsOnList.OrderBy(t => t.Start).Skip(pageNumber * pageSize).Take(pageSize).ToList();

            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// If at least one schedule filter is On, only topics matching all active filters are
        /// returned. With no filters, or none switched on, every topic is returned.
        /// </summary>
        public async Task<List<Topic>> GetFilteredTopics() {
            try{
                List<Category> filters = await GetScheduleBuilderFilters();
                if (filters != null && filters.Count > 0) {
                    List<Category> active = (from f in filters where f.On == true select f).ToList();
                    if (active != null && active.Count > 0) {
                        return await GetFilteredTopics(active);
                    }
                }

                return await GetAllTopics();
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// A topic matches only if every active filter id is among its category ids. For example,
        /// with filters A and B, a topic in A, B and C matches, while a topic in A only does not.
        /// </summary>
        async Task<List<Topic>> GetFilteredTopics(IEnumerable<Category> filters) {
            try{
            await BackgroundDataLoader.EnsureDataLoaded<Topic>();
            var catIds =  (from f in filters select f.Id).ToList();
            List<Topic> topics = await DbMediator.GetAllWithChildrenAsync<Topic>();

            // Topics with no category links are dropped before the match test.
            var hastopicCats = ( from a in topics where a.CategoryIds.Count > 0 select a);
            var matchedTopics = hastopicCats.Where(topic => !catIds.Except(topic.CategoryIds.Select(cat => cat.CategoryId)).Any()).ToList();
            Log.Debug("Returned Filtered Topics count: {0}", matchedTopics.Count); 

            return matchedTopics;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }


        /// <summary>
        /// Finds the topic by id and, when it exists, loads all of its child collections onto it.
        /// It returns null when no topic has that id.
        /// </summary>
        public async Task<Topic> GetTopic(Guid id) {
            try {
                Expression<Func<Topic, bool>> where =  x => (x.Id == id);
                Topic topic = await DbMediator.GetByIdAsync<Topic>(where).ConfigureAwait(false);
                if (topic != null) {
                    await DbMediator.GetChildrenAsync<Topic>(topic);
                }
                return topic;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Loads the children into the given object and returns that same instance.
        /// </summary>
        public async Task<Topic> GetChildrenForTopic(Topic topic) {
            try{
            await DbMediator.GetChildrenAsync<Topic>(topic);
            return topic;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        #endregion Get Topics

        #region Get Speakers
        public async Task<List<Speaker>> GetAllSpeakers() {
            try{
                await BackgroundDataLoader.EnsureDataLoaded<Speaker>();
                return await DbMediator.GetAllWithChildrenAsync<Speaker>().ConfigureAwait(false);
            } 
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        #endregion Get Speakers

        #region Get HtmlContent
        /// <summary>
        /// Returns the first stored HtmlContent with that Code, or null. It does not wait for a
        /// download, so it returns null until FetchHtmlContentFromAPI has stored the pages.
        /// </summary>
        public async Task<HtmlContent> GetHtmlContentForTypeCode(string code) {
            try {
                Expression<Func<HtmlContent, bool>> where =  hc => (hc.Code == code);
                return await DbMediator.FirstOrDefaultAsync<HtmlContent>(where);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// Only "PrivacyPolicy" is recognised; any other code gives an empty string. It reads the
        /// first GeneralInfo module whatever its Name, while GetVenueItems picks the one named
        /// FilterSystemId.GeneralInfo.
        /// </summary>
        public string GetWebViewUrlFromConfiguration(string code) {
            try {
                switch (code) {
                case "PrivacyPolicy":
                    if (Configuration.Exists) {
                        var generalInfo = Configuration.Current.Modules.GeneralInfo.FirstOrDefault();
                        if (generalInfo != null && generalInfo.Values != null) {
                            return generalInfo.Values.PrivacyUrl;
                        }
                    }
                    return string.Empty;

                default:
                    return string.Empty;
                }
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Same codes as GetWebViewUrlFromConfiguration, but the URL comes from the WebViewUrls
        /// constants instead of the configuration.
        /// </summary>
        public string GetWebViewUrlFromConstants(string code) {
            try {
                switch (code) {
                case "PrivacyPolicy":
                    return WebViewUrls.PrivacyPolicy;

                default:
                    return string.Empty;
                }
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        #endregion Get HtmlContent

        #region Get Documents
        /// <summary>
        /// Waits for documents to be loaded, then returns the stored documents attached to the
        /// object with this id.
        /// </summary>
        public async Task<List<Document>> GetDocumentsByObjectId(Guid id) {
            try {
                Expression<Func<Document, bool>> where =  x => (x.ObjectId == id);
                await BackgroundDataLoader.EnsureDataLoaded<Document>();
                return await DbMediator.QueryEntitiesAsync<Document>(where);
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        /// <summary>
        /// Downloads the documents, keeps those of the topic and replaces the topic's stored ones.
        /// </summary>
        public async Task<IEnumerable<Document>> GetAndSaveDocumentsForTopic(Guid topicId) {
            try {
                // The whole document list is downloaded and narrowed to this topic on the client.
                var docs = (await ServiceProxy.ReturnInnerList<DocumentsRoot, Document>(Constants.DocumentEndpoint, "Results", null, BaseHeaders).ConfigureAwait(false))
                    .Where(d => d.ObjectId == topicId).ToList();
                // Only this topic's stored documents are deleted, and only after the download has
                // succeeded. Other topics' documents stay.
                await DbMediator.DeleteWhereAsync<Document>(d => d.ObjectId == topicId, false).ConfigureAwait(false);
                await DbMediator.SaveEntitiesAsync(docs).ConfigureAwait(false);
                return docs;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }
        #endregion Get Documents

        /// <summary>
        /// Groups the topic's categories into a map from each top-level category (empty
        /// ParentCategoryId) to its subcategories. For example, links to "Track" and to "Web", a
        /// child of Track, give {Track: [Web]}. A parent that the topic does not link to is still
        /// read from the database and becomes a key.
        /// </summary>
        public async Task<Dictionary<Category, List<Category>>> GetCategoriesForTopic(List<TopicCategory> topicCategories) {
            try {
                Dictionary<Category, List<Category>> CategoryTree = new Dictionary<Category, List<Category>>();

                var allCategories = await DbMediator.GetEntitiesInListAsync<Category, TopicCategory>("Id", topicCategories, ts => ts.CategoryId);
                // The loop runs over a copy because its body can add parent categories to
                // allCategories.
                foreach (var category in allCategories.ToList()) {
                    if (category.ParentCategoryId == Guid.Empty) {
                        if (!CategoryTree.ContainsKey(category)) {
                            CategoryTree.Add(category, new List<Category>());
                        }
                    }
                    else {
                        // The parent is looked up among this topic's own categories, else read
                        // once from the database and kept with them.
                        Category mainCategory = allCategories.FirstOrDefault(x => x.Id == category.ParentCategoryId);
                        if (mainCategory == null)
                            allCategories.Add(mainCategory = await DbMediator.FirstOrDefaultAsync<Category>(x => x.Id == category.ParentCategoryId));
                        if (!CategoryTree.ContainsKey(mainCategory)) {
                            CategoryTree.Add(mainCategory, new List<Category>());
                        }
                        Category subCat = allCategories.FirstOrDefault(x => x.Id == category.Id);
                        // A subcategory is added once under its parent, even if the topic links to
                        // it more than once.
                        if (!CategoryTree[mainCategory].Contains(subCat)) {
                            CategoryTree[mainCategory].Add(subCat);
                        }
                    }
                }
                return CategoryTree;
            }
            catch(Exception e) {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        /// <summary>
        /// If the category's Name equals a configured CategoryFields SystemId, ignoring case under
        /// the current culture, the category is renamed in place to that field's display Name and
        /// true is returned. Otherwise it is left as it was and false is returned.
        /// </summary>
        public bool ConvertToConfigurationCategoryTitle(Category category) {
            bool converted = false;
            if (Configuration.Exists) {
                var sched = Configuration.Current.Modules.Schedulebuilder.FirstOrDefault(s => s.Name == FilterSystemId.Schedule);
                if (sched != null && sched.Values != null && sched.Values != null && sched.Values.CategoryFields != null && sched.Values.CategoryFields.Count > 0) {
                    var scheduleField = sched.Values.CategoryFields.FirstOrDefault(x => x.SystemId.Equals(category.Name, StringComparison.CurrentCultureIgnoreCase));

                    //If there is a schedule field with the same system id as the category, update the title
                    if (scheduleField != null) {
                        category.Name = scheduleField.Name; 
                        converted = true; 
                    }
                }
            }
            return converted;
        }

        /// <summary>
        /// Tells whether title is the SystemId of a configured schedule category field, using the
        /// same case-insensitive match. It is false when the configuration or its fields are
        /// absent.
        /// </summary>
        public bool ScheduleBuilderCateogry(string title) {
            if (Configuration.Exists) {
                var sched = Configuration.Current.Modules.Schedulebuilder.FirstOrDefault(s => s.Name == FilterSystemId.Schedule);
                if (sched != null && sched.Values != null && sched.Values != null && sched.Values.CategoryFields != null && sched.Values.CategoryFields.Count > 0) {
                    var scheduleField = sched.Values.CategoryFields.FirstOrDefault(x => x.SystemId.Equals(title, StringComparison.CurrentCultureIgnoreCase));
                    return scheduleField != null;
                }
            }
            return false;
        }

        /// <summary>
        /// The string form of ConvertToConfigurationCategoryTitle: it returns the configured
        /// display name for a matching SystemId, else the input unchanged.
        /// </summary>
        public string ConvertTitleToConfigurationCategoryTitle(string title) {
            string newTitle = title;
            if (Configuration.Exists) {
                var sched = Configuration.Current.Modules.Schedulebuilder.FirstOrDefault(s => s.Name == FilterSystemId.Schedule);
                if (sched != null && sched.Values != null && sched.Values != null && sched.Values.CategoryFields != null && sched.Values.CategoryFields.Count > 0) {
                    var scheduleField = sched.Values.CategoryFields.FirstOrDefault(x => x.SystemId.Equals(title, StringComparison.CurrentCultureIgnoreCase));

                    //If there is a schedule field with the same system id as the category, update the title
                    if (scheduleField != null){ 
                        newTitle = scheduleField.Name; 
                    }
                }
            }
            return newTitle;
        }
    }
}
