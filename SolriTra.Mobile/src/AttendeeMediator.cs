/*
 * Loads the event's attendee directory from the content service into the local database, and
 * answers directory queries from that store. A background fetch saves attendees with their child
 * records and queues a separate pass that downloads profile pictures. Keyword search and opt-in
 * calls go to the service directly, while lookups, category grouping and filtered paging read the
 * local store. Filtering depends on the configured category filter list from the attendee
 * directory module, which both the category grouping and the filter list read. Every public
 * operation rethrows failures wrapped in SolriTraFrameworkException.
 */
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain.State;
using SolriTra.Mobile.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using AutoMapper;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Facilitates the flow of data between the Attendee Content Service and the Data Repository
    /// </summary>
    public class AttendeeMediator : SolriTraBaseMediator
    {
        /// <summary>
        /// Holds no state of its own; services, DbMediator and Configuration come from the base
        /// mediator.
        /// </summary>
        public AttendeeMediator(AggregateServices aggregateServices, IModelState<Configuration> configuration) : base(aggregateServices, configuration)
        {
        }

        /// <summary>
        /// Queues a fetch of attendee data in the background
        /// </summary>
        public void LoadAttendeeData()
        {
            // Passes a lambda, so the fetch runs later on the loader's queue with deleteOld left
            // false and the result discarded.
            BackgroundDataLoader.EnqueueBackgroundDataLoad(() => FetchAttendeesFromAPI(), AsyncPriority.Medium);
        }

        /// <summary>
        /// Fetch attendee data from the API and store it in the local DB
        /// </summary>
        /// <returns></returns>
        public async Task<List<Attendee>> FetchAttendeesFromAPI(bool deleteOld = false)
        {
            try
            {
                //fetch and parse data
                Dictionary<string, string> query = new Dictionary<string, string>();
                // A page size of 10000 asks for the whole directory in one request instead of
                // paging through it.
                query.Add("pagesize", "10000");
                var attendees = await ServiceProxy.ReturnInnerList<AttendeeRoot, Attendee>(Constants.AttendeeEndpoint, "Results", query, BaseHeaders).ConfigureAwait(false);

                // Queued at the lowest priority before the database writes, so image downloads
                // work on these same Attendee instances after the fetch has moved on.
                BackgroundDataLoader.EnqueueBackgroundTask(() => loadAttendeeImages(attendees), AsyncPriority.Lowest);

                // Clearing attendees is optional, but attendee categories are always cleared on
                // the next line so that saving the attendees with children rebuilds every link
                // from this response.
                if (deleteOld)
                {
                    //DELETE all attendees because the data had changed!
                    await DbMediator.DeleteAllEntitiesAsync<Attendee>(true).ConfigureAwait(false);
                }
                //Delete old categories;
                await DbMediator.DeleteAllEntitiesAsync<AttendeeCategory>(false);

                //save to database
                await DbMediator.SaveEntitiesWithChildrenAsync(attendees).ConfigureAwait(false);

                // Returns the same list that was just saved, and the image task may still be
                // filling in its Image values.
                return attendees;
            }
            catch (Exception ex)
            {
                // Any failure, from the request or from the database writes, reaches callers as
                // one attendee-specific framework error.
                throw new SolriTraFrameworkException(ExceptionMessages.AttendeeApiMessage, ex);
            }
        }

        /// <summary>
        /// Downloads attendee images and stores them locally
        /// </summary>
        /// <param name="attendees"></param>
        /// <returns></returns>
        async Task loadAttendeeImages(IEnumerable<Attendee> attendees)
        {
            // The picture downloader is resolved from the container on each call, so it must be
            // registered before the first background image pass runs.
            IPicture imageDataDownloader = SimpleIoc.Default.GetInstance<IPicture>();

            // Images are downloaded one at a time in list order, each awaited before the next
            // starts.
            foreach (var attendee in attendees)
            {
                //get profile picture and store
                if (!string.IsNullOrEmpty(attendee.ImageURL))
                {
                    // Stored on the attendee as a Base64 string; attendees with no URL keep
                    // whatever Image they had.
                    attendee.Image = await imageDataDownloader.GetImageAsBase64String(attendee.ImageURL).ConfigureAwait(false);
                }
            }
        }

        #region SearchAttendees
        //Implements search by keyword and queries the content service API directly
        public async Task<List<Attendee>> SearchAttendeesFromAPI(string keyword)
        {
            // Unlike the fetch, the results are returned without being saved locally.
            try
            {
                // The keyword is sent as given, and the results are sorted by first name on the
                // service side.
                Dictionary<string, string> query = new Dictionary<string, string>();
                query.Add("keyword", keyword);
                query.Add("sort", "firstname");
                query.Add("pagesize", "10000");
                return await ServiceProxy.ReturnInnerList<AttendeeRoot, Attendee>(Constants.AttendeeEndpoint, "Results", query, BaseHeaders).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
        #endregion

        #region GetAttendee
        /// <summary>
        /// Retrieves an attendee object and the associated parent objects
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<Attendee> GetAttendeeByKey(Guid key)
        {
            try
            {
                // The predicate compares on Key rather than Id.
                var attendee = await DbMediator.FirstOrDefaultAsync<Attendee>(x => x.Key == key);

                // When no attendee has the key, null is returned and no child load is attempted.
                if (attendee != null)
                {
                    // Fills in related child records on the same instance that is returned.
                    await DbMediator.GetChildrenAsync<Attendee>(attendee);
                }

                return attendee;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
        #endregion

        #region GetAttendee Filters

        /// <summary>
        /// Returns the categories of this attendee grouped by filter section, ordered by the configured filter order
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        public async Task<Dictionary<Category, List<Category>>> GetCategoriesForAttendee(Attendee person)
        {
            try
            {
                // Loads the attendee's child records first, so that CategoryIds is filled before
                // it is read below.
                await DbMediator.GetChildrenAsync(person);
                Dictionary<Category, List<Category>> allfilters = new Dictionary<Category, List<Category>>();
                // Looks up Category rows by Id, using the CategoryId taken from each
                // AttendeeCategory in the attendee's CategoryIds.
                var allcategories = await DbMediator.GetEntitiesInListAsync<Category, AttendeeCategory>("Id", person.CategoryIds, ts => ts.CategoryId);

                // The predicate below is built as an expression tree so it can be passed to the
                // database query.
                var parameter = Expression.Parameter(typeof(Category), "ts");

                //Get Parent CategoryNames for right filter list
                var parentCategoryNames = GetCategoryFilterIds() ?? new List<string>();
                // The titles come from the same configured entries in the same Order sort as the
                // ids, so index i in both lists refers to one configured filter.
                var parentCategoryFilterTitles = GetCategoryFilterTitles();

                // Selects the top-level sections, meaning categories whose ParentCategoryId is
                // null or Guid.Empty.
                var allsections = await DbMediator.QueryEntitiesAsync<Category>(
                        Expression.Lambda<Func<Category, bool>>(
                            Expression.OrElse(
                                Expression.Equal(
                                    Expression.Convert(Expression.Property(parameter, typeof(Category).GetProperty("ParentCategoryId")), typeof(Guid?)),
                                    Expression.Constant(null, typeof(Guid?))
                                ),
                                Expression.Equal(
                                    Expression.Property(parameter, typeof(Category).GetProperty("ParentCategoryId")),
                                    Expression.Field(null, typeof(Guid).GetField("Empty"))
                                )
                            ),
                            parameter
                        )
                    );

                //Get Filters that relate to this attendee
                var filteredsections = allsections.Where(cat => parentCategoryNames.Contains(cat.Name));
                // Keeps only sections whose Name exactly matches a configured filter id, then
                // sorts them by name.
                var allsectionsordered = filteredsections.OrderBy(s => s.Name).ToList();
                foreach(var item in allsectionsordered)
                {
                    // FindIndex takes the first configured id that contains the section name. For
                    // example, with ids ["Industry","Role"] the section "Role" gets index 1, title
                    // titles[1] and SortOrder 1.
                    var index = parentCategoryNames.FindIndex(cfid => cfid.Contains(item.Name));
                    if (index>=0)
                    {
                        item.FilterTitle = parentCategoryFilterTitles[index];
                        item.SortOrder = index;
                    }
                    else
                    {
                        item.FilterTitle = item.Name;
                    }
                }
                // OrderBy is a stable sort, so sections with equal SortOrder keep the name order
                // from above.
                allsectionsordered = allsectionsordered.OrderBy(s => s.SortOrder).ToList();
                //filter out those that this attendee does not have
                foreach (var section in allsectionsordered)
                {
                    // Picks this attendee's categories that belong directly to the section.
                    // Sections with no matches are left out of the result.
                    var tempcat = allcategories.Where(c => c.ParentCategoryId == section.Id).ToList();

                    if (tempcat != null && tempcat.Any())
                    {
                        allfilters.Add(section, tempcat);
                    }
                }

                return allfilters;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// Get filtered attendee entities by page number and page size
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<List<Attendee>> GetFilteredAttendees(int pageNumber, int pageSize)
        {
            try
            {
                // Waits until the background attendee load has finished, so the local table is
                // filled before it is queried.
                await BackgroundDataLoader.EnsureDataLoaded<Attendee>();

                //Get filters for attendee directory
                List<Category> filters = await GetAttendeeFilters();

                //Query filtered attendees
                //If filters exist 
                if (filters != null && filters.Count > 0)
                {
                    //Get selected filters
                    var SelectedFilters = filters.Where(f => f.On).ToList();

                    if (SelectedFilters != null && SelectedFilters.Count > 0)
                    {
                        // Hands off to the overload that intersects sections. Filters that exist
                        // but are all off fall through to the plain paged query below.
                        return await GetFilteredAttendees(SelectedFilters, pageNumber, pageSize);
                    }
                }

                // Page numbers start at zero. For example, page 2 with size 20 skips 40 rows and
                // takes the next 20, ordered by name.
                var offset = pageNumber * pageSize;
                return await DbMediator
                    .AsQueryable<Attendee>()
                        .OrderBy(a => a.Name)
                        .Skip(offset)
                        .Take(pageSize)
                        .ToListAsync()
                    .ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }


        /// <summary>
        /// Get list of category filter ids
        /// </summary>
        /// <returns></returns>
        public List<string> GetCategoryFilterIds()
        {
            try
            {
                // Returns null, not an empty list, when there is no configuration or the module
                // has no category filters, so callers must handle null.
                if (Configuration.Exists)
                {
                    // Only the directory module named FilterSystemId.Attendee is used, and the
                    // first match wins.
                    var module = Configuration.Current.Modules.AttendeeDirectoryList.FirstOrDefault(s => s.Name == FilterSystemId.Attendee);

                    if (module != null && module.Values != null && module.Values.CategoryFilters != null)
                    {
                        // Returns the SystemId values, which GetCategoriesForAttendee matches
                        // against section names.
                        return module.Values.CategoryFilters.OrderBy(c => c.Order).Select(c => c.SystemId).ToList();
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }


        /// <summary>
        /// Get list of category filter titles
        /// </summary>
        /// <returns></returns>
        public List<string> GetCategoryFilterTitles()
        {
            try
            {
                if (Configuration.Exists)
                {
                    var module = Configuration.Current.Modules.AttendeeDirectoryList.FirstOrDefault(s => s.Name == FilterSystemId.Attendee);

                    if (module != null && module.Values != null && module.Values.CategoryFilters != null)
                    {
                        // Returns the display names in the same Order sort as
                        // GetCategoryFilterIds, so the two lists line up by index.
                        return module.Values.CategoryFilters.OrderBy(c => c.Order).Select(c => c.Name).ToList();
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }


        /// <summary>
        /// Get attendee filters
        /// </summary>
        /// <returns></returns>
        async Task<List<Category>> GetAttendeeFilters()
        {
            try
            {
                // May be null when nothing is configured, and it is passed to the filter mediator
                // unchanged.
                var parentCategoryNames = GetCategoryFilterIds();
                // The filter mediator is resolved from the container, and its Category objects
                // carry the On flag that selects a filter.
                FilterMediator filterMediator = SimpleIoc.Default.GetInstance<FilterMediator>();
                return await filterMediator.GetFilterList(parentCategoryNames);
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }


        /// <summary>
        /// Get filtered attendees
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<List<Attendee>> GetFilteredAttendees(List<Category> filters, int pageNumber, int pageSize)
        {
            try
            {
                // One list per filter section: any category of a section matches, and every section must match.
                List<List<Category>> subLists = filters.GroupBy(f => f.ParentCategoryId).Select(g => g.ToList()).ToList();
                List<Attendee> attendees = new List<Attendee>();

                foreach (List<Category> subList in subLists)
                {
                    //Get attendee categories for filtered categories
                    var categoryIds = subList.Select(f => f.Id);
                    // Reads the link rows straight from the connection's table to find every
                    // attendee tagged with any category of this section.
                    var attendeeCategories = await DbMediator.DbConnection.Table<AttendeeCategory>().Where(tc => categoryIds.Contains(tc.CategoryId)).ToListAsync().ConfigureAwait(false);

                    //Get parentIds from all filtered categories
                    var tempParentIds = attendeeCategories.Select(tc => tc.ParentId).Distinct().ToList();

                    //If a match of this result exists on the parent key, add parent to list
                    if (tempParentIds != null && tempParentIds.Count > 0)
                    {
                        // The first section with matches loads its attendees from the database.
                        // Later sections narrow that list in memory by keeping only attendees that
                        // are also in their own set.
                        if (attendees != null && attendees.Count > 0)
                        {
                            attendees = attendees.Where(m => tempParentIds.Contains(m.Id)).OrderBy(t => t.Name).ToList();
                        }
                        else
                        {
                            attendees = await DbMediator.AllAsync<Attendee>(m => tempParentIds.Contains(m.Id)).ConfigureAwait(false);
                        }
                    }
                }

                // Sorts and pages after all sections are applied. Page numbers start at zero, as
                // in the other overload.
                return attendees.OrderBy(a => a.Name).Skip(pageNumber * pageSize).Take(pageSize).ToList();
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
        #endregion

        #region UpdateAttendeeFilters
        /// <summary>
        /// Reset category filters
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ResetAllFilters()
        {
            try
            {
                var allfilters = await GetAttendeeFilters();

                // Only filters that are currently on are changed and saved. Filters that are
                // already off are not written.
                var filtersEnabled = allfilters.Where(f => f.On).ToList();
                if (filtersEnabled != null && filtersEnabled.Count > 0)
                {

                    foreach (var item in filtersEnabled)
                    {
                        item.On = false;
                    }
                    await DbMediator.SaveEntitiesAsync(filtersEnabled);
                    // True means at least one filter was switched off, and false means there was
                    // nothing to reset.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
        #endregion

        #region UpdateOptIn
        /// <summary>
        /// Toggle Directory Opt In - send opt in parameter to the opt in endpoint
        /// </summary>
        /// <param name="optIn"></param>
        /// <returns></returns>
        public async Task<bool> ToggleOptIn(bool optIn)
        {
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                // The registrant key comes from the current configuration, and the opt-in value is
                // sent as the text of bool.ToString, either "True" or "False".
                headers.Add("registrantkey", Configuration.Current.RegistrantKey);
                headers.Add("optin", optIn.ToString());
                var registration = await ServiceProxy.ReturnServiceModel<RegistrantRoot>(Constants.OptInEndpoint, headers, BaseHeaders);
                RegistrantRoot reg = registration.Result;

                //Update  user settings opt in status
                ISettings settings = SimpleIoc.Default.GetInstance<ISettings>();

                // Local settings are changed only when the response contains a registrant, and
                // then they take the server's DirectoryOptIn value.
                if (reg != null && reg.Registrant != null)
                {
                    settings.OptIn = reg.Registrant.DirectoryOptIn;
                    await settings.SaveSettingsAsync();
                }

                // Returns the stored setting, so if the response had no registrant the caller gets
                // the previous opt-in value.
                return settings.OptIn;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// Check the opt in status with the service and store it in local settings
        /// </summary>
        /// <returns></returns>
        public async Task SetOptInStatus()
        {
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("registrantkey", Configuration.Current.RegistrantKey);
                // Only the registrant key is sent, and the reply's Success flag is read as the
                // opt-in status.
                var registration = await ServiceProxy.ReturnServiceModel<PostRequestResponse>(Constants.CheckOptInStatusEndpoint, headers, BaseHeaders);
                var reg = registration.Result;

                //Update  user settings opt in status
                ISettings settings = SimpleIoc.Default.GetInstance<ISettings>();
                // The server's Success value replaces the local opt-in flag and is saved right
                // away.
                settings.OptIn = reg.Success;
                await settings.SaveSettingsAsync();
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// Case #4052: asks the server to re-send the emails of this registrant whose contributor
        /// status changed.
        /// </summary>
        public async Task UpdateEmails()
        {
            try
            {
                var parms = new Dictionary<string, string> { { "registrantkey", Configuration.Current.RegistrantKey } };
                // The registrant key is passed both as the post argument and in the parameter
                // dictionary.
                var result = await ServiceProxy.PostJsonAsync<PostRequestResponse>(Constants.UpdateEmailsEndpoint, Configuration.Current.RegistrantKey, parms, BaseHeaders).ConfigureAwait(false);
                // The outcome is only logged, and the method returns nothing to the caller.
                Log.Debug("UpdateEmails : {0} {1}", result.Success, result.Message);
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
        #endregion

    }
}
