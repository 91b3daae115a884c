/*
 * Links a remote company API, the offline database, app configuration and the shared filter
 * mediator for the exhibitor screens. LoadCompanyData and FetchCompaniesFromAPI fill the database,
 * and the read methods load companies back, filtered by active categories or matched to expo maps
 * through coordinate info items. The configuration helpers supply filter ids and titles, maps, the
 * logo base url and category display names. Most methods rethrow any failure as
 * SolriTraFrameworkException with a generic message and the original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Domain.State;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Ioc;
using System.Linq.Expressions;
using Albevo.Mobile.Core;

namespace SolriTra.Mobile
{
	public class SponsorExhibitorsMediator : SolriTraBaseMediator
	{
		public SponsorExhibitorsMediator (AggregateServices aggregateServices, IModelState<Configuration> configuration)
			: base (aggregateServices, configuration)
		{
		}


		public void LoadCompanyData(){
			// The fetch is queued at medium priority with deleteOld left false, so stored Company
			// rows are kept while category links and info items are replaced; the returned list is
			// not used here.
			BackgroundDataLoader.EnqueueBackgroundDataLoad<List<Company>> (() => FetchCompaniesFromAPI (),AsyncPriority.Medium);
		}

		/// <summary>
		/// Fetches data from API and saves it to offline DB.
		/// </summary>
		/// <returns>List of API data</returns>
		public async Task<List<Company>> FetchCompaniesFromAPI(bool deleteOld = false) {
          
			try {

				Dictionary<string,string> parms = new Dictionary<string,string>();
				parms.Add ("pagesize", "1000");
				// The request runs before any delete, so a failed call throws here and leaves the
				// offline data untouched. A page size of 1000 is the only paging sent, and the
				// list is read from the response's Results property.
				var list = await ServiceProxy.ReturnInnerList<Framework.Companies,Company>(Constants.CompaniesEndPoint, "Results", parms, BaseHeaders).ConfigureAwait (false);

				if (deleteOld) {
					await DbMediator.DeleteAllEntitiesAsync<Company> (true);
				}

				// Category links and info items are cleared on every call, whatever deleteOld is,
				// before the fetched list is saved with its children.
				await DbMediator.DeleteAllEntitiesAsync<CompanyCategory> ();
				await DbMediator.DeleteAllEntitiesAsync<CompanyInfoItem> ();
				await DbMediator.SaveEntitiesWithChildrenAsync<Company> (list).ConfigureAwait (false);

				return list;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
        
		}
		/// <summary>
		/// Fetches data from API and saves it to offline DB.
		/// </summary>
		/// <returns>List of API data</returns>
		public async Task<List<Company>> SearchExhibitorsFromAPI(string keyword) {

			try {

				Dictionary<string,string> parms = new Dictionary<string,string>();
				// Uses the same endpoint and Results property as the full fetch, with a page size
				// of 10000, and hands the result straight back.
				parms.Add ("keyword", keyword);
				parms.Add ("pagesize", "10000");
				return await ServiceProxy.ReturnInnerList<Framework.Companies,Company>(Constants.CompaniesEndPoint, "Results", parms, BaseHeaders).ConfigureAwait (false);
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}

		}
		/// <summary>
		/// Gets the data from offline DB and returns it as list.
		/// </summary>
		/// <returns>list of company entity</returns>
		public async Task<List<Company>> GetAllCompanies() 
		{
			try {
				return await DbMediator.GetAllWithChildrenAsync<Company>();
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}

		}

		/// <summary>
		/// Gets the info for Exihibitor maps
		/// </summary>
		/// <returns>The expo map for exhibitor.</returns>
		/// <param name="company">Company.</param>
		public async Task<ExpoMapItem> GetExpoMapForCompany(Company company) {
			try {
				// A company with a null or empty Info list has no map and yields null.
				if (company.Info != null && company.Info.Count > 0) {
					// The first non-empty info entry whose name contains "Coordinates" decides the
					// map. Its name must begin with the map's SystemId for the match below to
					// succeed.
					var item = company.Info.FirstOrDefault (i => i.Value != String.Empty && i.Name.Contains ("Coordinates"));

					if (item != null) {
						// Only maps titled Exhibitor Map, compared case-insensitively, are
						// candidates, and the first whose SystemId prefixes the coordinates item's
						// name wins; with none the result is null.
						return GetExpoMaps ()
						.FirstOrDefault (em => em.Title.Equals("Exhibitor Map", StringComparison.CurrentCultureIgnoreCase) && 
							item.Name.StartsWith(em.SystemId));
					}
				}
				return null;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}

		}

        public CompanyInfoItem GetExpoMapCoordinateItemForCompany(Company company, string position = "Top Corner")
        {
            if (company.Info != null && company.Info.Count > 0)
            {
                // With the default position the entry sought is the company's non-empty Top Corner
                // coordinates item. This method has no try/catch, so errors reach the caller
                // unwrapped.
                return company.Info.FirstOrDefault(i => i.Value != String.Empty && i.Name.Contains(position) && i.Name.Contains("Coordinates"));

            }

            return null;
        }
   
		public async Task<List<Company>> GetCompaniesForMap(ExpoMapItem mapItem) {
			try {
				// Scans every stored info item synchronously; ParentId on each kept row is the
				// owning company's id.
				var coordinateRows = (from CompanyInfoItem s in DbMediator.GetAllEntities<CompanyInfoItem> ()
					where s.Name.Contains ("Coordinates")
					where s.Name.StartsWith (mapItem.SystemId)
					where s.Value != string.Empty
					select s).ToList ();

				List<Company> companies = new List<Company> ();
				// Companies load one at a time, once per matching row, so a company with two
				// matching rows is added twice; rows whose company is not found are skipped.
				foreach (CompanyInfoItem item in coordinateRows) {
					var company = await GetCompanyById (item.ParentId);
					if (company != null) {
						companies.Add (company);	
					}
				}
				return companies;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}

		}
		
		public async Task<Company> GetCompanyById(Guid id) {
			try {
				// Children are loaded into the company only when the row exists; an unknown id
				// returns null.
				var company = await DbMediator.FirstOrDefaultAsync<Company> (x => x.Id == id);
				if (company != null) {
					await DbMediator.GetChildrenAsync (company);
				}
				return company;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		public async Task<string> CompanyLevel(List<CompanyCategory> categoryIds){
			try {
				var filterMediator = SimpleIoc.Default.GetInstance<FilterMediator> ();

				// Ids and titles are both sorted by Order, so index i of one matches index i of
				// the other.
				var filterIds = GetCategoryFilterIds ();
				var filterTitles = GetCategoryFilterTitles ();
				var filterData = await filterMediator.GetFilterData (filterIds,filterTitles);
				// The filter title is matched case-insensitively with the current culture.
				var exhibitorLevelCategories = filterData.FirstOrDefault (x => x.Key.FilterTitle.Equals ("Exhibitor Level", StringComparison.CurrentCultureIgnoreCase));
				// The first level category that any of the company's categories points to is used.
				// With no match, or no filter titled Exhibitor Level, an empty string is returned.
				var category = exhibitorLevelCategories.Value?.FirstOrDefault (x => categoryIds.Any (c => c.CategoryId == x.Id));
				return category == null ? string.Empty : category.Name;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException (ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		public async Task<Dictionary<Category,List<Category>>> GetCategoriesForCompany(List<CompanyCategory> categoryIds) {
			try {
				var filterMediator = SimpleIoc.Default.GetInstance<FilterMediator> ();
				var filters = await filterMediator.GetFilterList (GetCategoryFilterIds());
					
				Dictionary<Category,List<Category>> filterData = new Dictionary<Category, List<Category>> ();
				// Each link is resolved against the catalog categories: its children have
				// ParentCategoryId equal to the link's CategoryId, and the category itself has
				// that Id. For example, a link to A with children A1 and A2 gives A → [A1, A2], a
				// link to a childless B gives B → [B], and a link matching no category is dropped.
				foreach ( var catId in categoryIds ){

					var filterValues = filters.Where (f => catId.CategoryId == f.ParentCategoryId);
					var filter = filters.FirstOrDefault (f => f.Id == catId.CategoryId);

					if (filter != null) {
						if (filterValues.Count() > 0) {

							// The key comes from the same filters list each time, so a repeated
							// link finds the same entry and appends its children again, leaving
							// duplicates.
							if (!filterData.ContainsKey (filter))
								filterData.Add (filter, new List<Category> (filterValues));
							else
								filterData [filter].AddRange (filterValues);	

							continue;
						}

						if (!filterData.ContainsKey (filter)) {
							filterData.Add (filter, new List<Category> { filter });
						} else {
							filterData[filter].Add(filter);
						}
					}
						
						
					

				}

				return filterData;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		/// <summary>
		/// Gets the the exihibitor filters from the configuration.
		/// </summary>
		/// <returns>list of exihibitor filters </returns>
		public List<string> GetCategoryFilterIds() {
			try {
				if (Configuration.Exists) {
					// The catalog entry named by FilterSystemId.Exhibitor holds the category
					// filters; missing configuration or any missing level gives null, not an empty
					// list.
					var filter = Configuration.Current.Modules.ExhibitorCatalog.FirstOrDefault (s => s.Name == FilterSystemId.Exhibitor);
					if (filter != null && filter.Values != null && filter.Values.CategoryFilters != null) {
						return filter.Values.CategoryFilters.OrderBy (c => c.Order).Select (c => c.SystemId).ToList ();
					}
				}
				return null;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		public List<string> GetCategoryFilterTitles() {
			try {
				if (Configuration.Exists) {
					var filter = Configuration.Current.Modules.ExhibitorCatalog.FirstOrDefault (s => s.Name == FilterSystemId.Exhibitor);
					if (filter != null && filter.Values != null && filter.Values.CategoryFilters != null) {
						// Sorted as in GetCategoryFilterIds so the two lists stay aligned.
						return filter.Values.CategoryFilters.OrderBy (c => c.Order).Select (c => c.Name).ToList ();
					}
				}
				return null;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		async Task<List<Category>> GetCompanyFilters(){
			try {
				var filterIds = GetCategoryFilterIds ();

				var filterMediator = SimpleIoc.Default.GetInstance<FilterMediator> ();
				// The id list may be null and is passed on as is.
				return await filterMediator.GetFilterList(filterIds);
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		public async Task<List<Company>> GetFilteredCompanies(){
			try {

				var filters = await GetCompanyFilters ();
				if (filters != null && filters.Count > 0) {
					// No active filter returns every stored company; otherwise only companies
					// matching all active filters are returned.
					var activeFilters = filters.Where (f => f.On).ToList ();
					if (activeFilters != null && activeFilters.Count > 0) {
						return await GetFilteredCompanies (activeFilters);
					}
				}

				return await GetAllCompanies ();
            
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		/// <summary>
		/// Gets companies for a list of filters.
		/// </summary>
		/// <returns>A list of companies.</returns>
		/// <param name="filters">Filters.</param>
		async Task<List<Company>> GetFilteredCompanies(List<Category> filters) {
			try {
				List<List<Category>> nestedLists = new List<List<Category>> ();

				//loop thru filters 
				foreach (var f in filters) {

					// Loads the child category rows linked to this filter through ParentId.
					var companyLinksForFilter = await DbMediator.GetChildrenAsync<CompanyCategory, Category>(f, "ParentId");
					nestedLists.Add (companyLinksForFilter);

				}

				if (nestedLists.Count > 0) {
					//combine all the list from above
					var companyIds = nestedLists.FirstOrDefault ().Select(f => f.ParentCategoryId);

					foreach (var list in nestedLists) {
						//get the selected categories 
						var selcted = list.AsQueryable ().Where (w => w.On).Select (x => x.Id).ToList ();

						// When some items in a list are on, only items whose ParentCategoryId is
						// among their ids count; otherwise every item in the list counts.
						if (selcted.Count > 0) {
							//then main id's on the child id's
							companyIds = from A in companyIds
								join B in list.AsQueryable ().Where (w => selcted.Contains (w.ParentCategoryId)).Select (x => x.ParentCategoryId).ToList () on A equals B
								select A;
						} else {
							{
								companyIds = from A in companyIds
									join B in list.Select (x => x.ParentCategoryId) on A equals B
									select A;
							}
						}
					}

					IEnumerable<Company> companies = new List<Company> ().AsQueryable();

					//get companies for unique list of parent id's 
					foreach (var uniqueCompanyId in companyIds.Distinct()) {
						// Each id is loaded with children, and the results are concatenated and
						// sorted by Name.
						var companiesWithId = await DbMediator.GetAllWithChildrenAsync<Company> (c => c.Id == uniqueCompanyId);
						companies = companies.Concat (companiesWithId);
					}

					return companies.OrderBy (t => t.Name).ToList ();
				}
				// Reached only when the filter list passed in is empty.
				return new List<Company>();
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		public async Task<bool> ResetAllFilters(){

			try {
				var filters = await GetCompanyFilters ();
				if (filters != null && filters.Count > 0) {
					// Only filters that are on get switched off and saved; true means something
					// changed, false means no filter was active or none exist.
					var activeFilters = filters.Where (f => f.On).ToList ();
					if (activeFilters != null && activeFilters.Count > 0) {
						foreach (var filter in activeFilters) {
							filter.On = false;
						}
						await DbMediator.SaveEntitiesAsync (activeFilters);
						return true;
					}
				}
				return false;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException (ExceptionMessages.GenericErrorMessage, ex);
			}
		}
      
		#region Configuration Values

		/// <summary>
		/// Gets the base logo url for exhibitor images
		/// </summary>
		/// <returns>Base url as string value</returns>
		public string BaseLogoUrl() {
			try {
              
				if (Configuration.Exists) {
					var item = Configuration.Current.Modules.ExhibitorCatalog.FirstOrDefault (s => s.Name == FilterSystemId.Exhibitor);

					// The cast gives null when the entry is not an ExhibitorCatalogItem, and that
					// case returns null like missing configuration.
					var values = item as ExhibitorCatalogItem;
					if (values != null && values.Values != null) {
						return values.Values.LogoBaseUrl;
					}
				}
				return null;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}
      
		public List<ExpoMapItem> GetExpoMaps() {
			try {
              
				if (Configuration.Exists) {
					var item = Configuration.Current.Modules.ExhibitorCatalog.FirstOrDefault (s => s.Name == FilterSystemId.Exhibitor);
					var values = item as ExhibitorCatalogItem;

					if (values != null && values.Values != null) {
						// GetExpoMapForCompany searches this list; null comes back when
						// configuration or the entry is missing.
						return values.Values.ExpoMaps;
					}
				}
				return null;
			} catch (Exception ex) {
				throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
			}
		}

		public bool ConvertToConfigurationCategoryTitle(Category category){
			var converted = false;
			if (Configuration.Exists) {
				var item = Configuration.Current.Modules.ExhibitorCatalog.FirstOrDefault (s => s.Name == FilterSystemId.Exhibitor);
				var values = item as ExhibitorCatalogItem;

				if (values != null && values.Values != null && values.Values.CategoryFields != null && values.Values.CategoryFields.Count > 0){

					// The category's Name is matched as a system id, case-insensitively; on a
					// match it is overwritten in place with the configured name and true is
					// returned, otherwise the category is left unchanged and false is returned.
					var configCategory = values.Values.CategoryFields.FirstOrDefault(x => x.SystemId.Equals(category.Name, StringComparison.CurrentCultureIgnoreCase));

					if (configCategory != null){
                    
						category.Name = configCategory.Name;
						converted = true;
					}
				}
            
			}

			return converted;
		}

		#endregion
	}
}
