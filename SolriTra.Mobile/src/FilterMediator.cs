/*
 * Builds filter data for the schedule, attendee and exhibitor screens from categories in the local
 * database, and saves filter state back. The typed GetFilterData resolves the matching mediator
 * from the IoC container and passes its category filter ids and titles to the list overload. That
 * overload keeps the categories whose Name is among the ids and attaches each one's child
 * categories from GetFilterList as Sections. It then orders the categories by their position in
 * the id list and maps each to its sections, all flagged as selected. ToggleFilters saves the
 * given categories with their children.
 */
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain.State;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SolriTra.Mobile
{
    public class FilterMediator : SolriTraBaseMediator
    {
        public FilterMediator(AggregateServices aggregateServices, IModelState<Configuration> configuration)
            : base(aggregateServices, configuration) { }

        public async Task<Dictionary<Category, List<Category>>> GetFilterData(FilterTypes type)
        {
            switch (type)
            {
                case FilterTypes.Schedule:
                    var programMediator = SimpleIoc.Default.GetInstance<ProgramMediator>();

                    var scheduleFilterIds = programMediator.GetCategoryFilterIds();
                    var scheduleFilterTitles = programMediator.GetCategoryFilterTitles();                   

                    return await GetFilterData(scheduleFilterIds, scheduleFilterTitles);
                case FilterTypes.Attendee:
                    var attendeeMediator = SimpleIoc.Default.GetInstance<AttendeeMediator>();

                    var attendeeFilterIds = attendeeMediator.GetCategoryFilterIds();
                    var attendeeFilterTitles = attendeeMediator.GetCategoryFilterTitles();

                    return await GetFilterData(attendeeFilterIds, attendeeFilterTitles);
                case FilterTypes.Exhibitor:
                    var sponsorExhibitorsMediator = SimpleIoc.Default.GetInstance<SponsorExhibitorsMediator>();

                    var exhibitorFilterIds = sponsorExhibitorsMediator.GetCategoryFilterIds();
                    var exhibitorFilterTitles = sponsorExhibitorsMediator.GetCategoryFilterTitles();

                    return await GetFilterData(exhibitorFilterIds, exhibitorFilterTitles);
                // Any other filter type yields null rather than an empty dictionary.
                default:
                    return null;
            }
        }

        public async Task<Dictionary<Category, List<Category>>> GetFilterData(List<string> categoryFiltersIds, List<string> categoryFilterTitles)
        {
            // Reads every stored category with a non-empty Id, children included, ordered by
            // SortOrder.
            var categories = (await DbMediator.GetEntitiesWithChildrenAsync<Category>(c => c.Id != null && c.Id != Guid.Empty)).OrderBy(c => c.SortOrder).ToList();

            // Exact match on Name, so an id carrying an underscore suffix keeps its category only
            // if the bare name is also in the list.
            categories = categories.Where(cat => categoryFiltersIds.Contains(cat.Name)).ToList();

            foreach (var item in categories)
            {
                var updatedCfids = categoryFiltersIds.Select(cfid =>
                {
                    // Any id containing this category's name is cut at its first underscore, e.g.
                    // for category Track, "Track_2" becomes "Track". Ids not containing the name
                    // pass through unchanged.
                    if (cfid.Contains(item.Name) && cfid.IndexOf("_") >= 0)
                        return cfid.Remove(cfid.IndexOf("_"));

                    else return cfid;
                }).ToList();

                //Return Filter list not the filtered entity list. 
                item.Sections = (await GetFilterList(updatedCfids)).Where(c => c.ParentCategoryId == item.Id).ToList();
                // Titles are in the same order as the ids, so the id's index gives its title and place.
                item.SortOrder = updatedCfids.IndexOf(item.Name);
                // Relies on the titles list being at least as long as the ids list.
                item.FilterTitle = categoryFilterTitles[item.SortOrder];
            }
            var filterData = new Dictionary<Category, List<Category>>();

            // Sorting by the SortOrder just assigned adds the entries in id-list order.
            foreach (var cat in categories.OrderBy(c => c.SortOrder))
            {
                // Every value of the filter is returned and flagged.
                var selectedSections = cat.Sections;
                foreach (var section in selectedSections)
                    section.IsSelected = true;

                filterData.Add(cat, selectedSections);
            }
           
            return filterData;
        }

        //Generic Get call based on List<CategoryFilterIds>
        public async Task<List<Category>> GetFilterList(List<string> categoryFiltersIds)
        {
            // Each call reads the whole category table again, so GetFilterData does one such read
            // per matched category.
            var categories = (await DbMediator.GetEntitiesWithChildrenAsync<Category>(c => c.Id != null && c.Id != Guid.Empty)).OrderBy(c => c.SortOrder).ToList();

            // The filter values are the children of the categories the ids name.
            var filterIds = categories.Where(cat => categoryFiltersIds.Contains(cat.Name)).Select(cat => cat.Id).ToList();
            // Keeps the children of the named categories. The parents themselves are dropped
            // unless one is another's child.
            categories = categories.Where(cat => filterIds.Contains(cat.ParentCategoryId)).ToList();

            // The result is ordered alphabetically by Name, not by SortOrder.
            return categories.OrderBy(c => c.Name).ToList();
        }
        public async Task ToggleFilters(List<Category> filters)
        {
            try
            {
                // Persists whatever state the categories carry, such as IsSelected, together with
                // their children.
                await DbMediator.SaveEntitiesWithChildrenAsync(filters);
            }
            catch (Exception ex)
            {
                // Callers see the generic message, with the original error kept as the inner
                // exception.
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
    }
}
