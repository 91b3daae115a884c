/*
 * Keeps a table from string keys to page types and navigation styles, and opens pages by key.
 * NavigateTo looks up the key, builds the page through reflection and shows it as a new root, a
 * modal, a pushed page or the detail of a master-detail page. The INavigation it pushes onto is
 * set by Initialize and replaced by NavigateTo itself when a new root or the first master-detail
 * page appears. Configure must run for a key before NavigateTo uses it. InitializeMasterDetail
 * must supply a factory before any master-detail page can exist; without one, master-detail and
 * navigation-page styles open as modals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Albevo.Mobile;
using Albevo.Mobile.Threading;
using Xamarin.Forms;

namespace SolriTra.Mobile.Helpers
{
	public class NavigationService : INavigationService
	{
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Target of pushes and modals when no master-detail detail is used; null until Initialize
        /// is first called.
        /// </summary>
        INavigation navigation;
        /// <summary>
        /// Null until the first master-detail navigation and again after a new root; GoBack and the
        /// page styles branch on it.
        /// </summary>
        MasterDetailPage masterDetail;
        Func<MasterDetailPage> masterDetailFactory;
		readonly Dictionary<string, NavigationConfiguration> pagesByKey = new Dictionary<string, NavigationConfiguration>();
        /// <summary>
        /// Serializes NavigateTo, so a second call waits until the previous one has finished its
        /// pushes, keeping masterDetail and navigation consistent between calls.
        /// </summary>
        private AsyncLock Locker = new AsyncLock();


        public string CurrentPageKey
        {
            get
            {
                if (navigation == null)
                    return null;

                // The page on screen: the top modal page, else the detail, else the root page,
                // taken out of the navigation pages that wrap it.
                var lastPage = navigation.ModalStack.LastOrDefault() ?? masterDetail?.Detail ?? Application.Current.MainPage;
                while (lastPage is NavigationPage navigationPage)
                    lastPage = navigationPage.CurrentPage;
                if (lastPage == null)
                    return null;

                var pageType = lastPage.GetType();

                // The page is matched by exact type, so when two keys share a type the first one
                // found wins.
                var item = pagesByKey.FirstOrDefault(x => x.Value.Type == pageType);
                
                // FirstOrDefault on a dictionary yields a default pair with a null key when no
                // type matches, giving null here.
                return !item.IsDefault() ? item.Key : null;
            }
        }

        public string CurrentRootPageKey
        {
            get
            {
                if (navigation == null)
                    return null;

                // The bottom page of the current navigation stack, ignoring any modals above it.
                var rootPage = navigation.NavigationStack.FirstOrDefault();
                if (rootPage == null)
                    return null;

                var pageType = rootPage.GetType();

                var item = pagesByKey.FirstOrDefault(x => x.Value.Type == pageType);

                return !item.IsDefault() ? item.Key : null;
            }
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                // Requires Initialize to have run first, since navigation is read directly.
                return navigation.NavigationStack;
            }
        }

	    public void DismissModal()
	    {
	        
	    }
        public void GoBack()
        {
            // With the master-detail page as root, pops happen inside its detail; otherwise they
            // happen on the current navigation. In both cases a modal is popped only when the
            // stack checked is empty and a modal is open; otherwise the top pushed page is popped.
            // The pop tasks are not awaited, so GoBack returns before the page leaves.
            if (Application.Current.MainPage == masterDetail)
            {
                if (masterDetail.Navigation.NavigationStack.Count == 0 && masterDetail.Navigation.ModalStack.Count > 0)
                    masterDetail.Detail.Navigation.PopModalAsync();
                else
                    masterDetail.Detail.Navigation.PopAsync();
                
            } else
            {
                if (navigation.NavigationStack.Count == 0 && navigation.ModalStack.Count > 0)
                {
                    navigation.PopModalAsync();
                } else
                {
                    navigation.PopAsync();
                }                
            }                
        }

		public Task NavigateTo (string pageKey)
		{
		    return NavigateTo(pageKey, null);
		}

        public async Task NavigateTo (string pageKey, object parameter)
        {
            // Held across the whole navigation, including the awaited pushes, so calls run one at
            // a time.
            using (await Locker.LockAsync())
            {
                NavigationConfiguration pageConfig;

                // Configure takes the same lock, so a key cannot change while it is being read.
                lock (pagesByKey)
                {
                    if (!pagesByKey.ContainsKey(pageKey))
                        throw new ArgumentException("No such page: " + pageKey + ". Did you forget to call NavigationService.Configure?", "pageKey");

                    pageConfig = pagesByKey[pageKey];
                }

                var constructor =
                    pageConfig.Type.GetTypeInfo().DeclaredConstructors.FirstOrDefault(c => !c.GetParameters().Any());

                // A parameter needs a declared constructor with exactly one argument whose type
                // equals the parameter's runtime type. For example, passing a string does not
                // choose a constructor that takes object.
                if (parameter != null)
                {
                    constructor = pageConfig.Type.GetTypeInfo().DeclaredConstructors.FirstOrDefault(
                        c =>
                        {
                            var parameters = c.GetParameters();
                            return parameters.Count() == 1 && parameters[0].ParameterType == parameter.GetType();
                        });
                }
                if (constructor == null)
                    throw new InvalidOperationException(
                        "No suitable constructor found for page " + pageConfig.Type.Name);

                Page page = (Page) (parameter != null
                    ? constructor.Invoke(new object[] {parameter})
                    : constructor.Invoke(new object[] {}));

                switch (pageConfig.Style)
                {
                    case NavigationStyle.NewRoot:
                        Application.Current.MainPage = page;
                        // The master-detail page goes with the old root; the next master-detail
                        // navigation builds a new one.
                        masterDetail = null;
                        // Later pushes and modals go through the new root's navigation.
                        Initialize(page.Navigation);
                        break;
                    case NavigationStyle.Modal:
                        // Each modal gets its own SolriTraNavigationPage, pushed on the current
                        // navigation's modal stack.
                        SolriTraNavigationPage namedModalPage = new SolriTraNavigationPage(page);

                        await navigation.PushModalAsync(namedModalPage);
                        break;
                    case NavigationStyle.NavigationPage:
                        SolriTraNavigationPage navPage = new SolriTraNavigationPage(page);

                        // Without a master-detail page there is no detail to push onto, so the
                        // page opens as a modal, as in the MasterDetailPage case below.
                        if (masterDetail == null)
                            await navigation.PushModalAsync(navPage);
                        else
                            await masterDetail.Detail.Navigation.PushAsync(navPage);

                        break;
                    case NavigationStyle.MasterDetailPage:

                        // The first master-detail navigation builds the menu page and shows it in
                        // place of the root page.
                        if (masterDetail == null && masterDetailFactory != null)
                        {
                            masterDetail = masterDetailFactory();
                            Application.Current.MainPage = masterDetail;
                            Initialize(masterDetail.Navigation);
                        }

                        if (masterDetail != null)
                        {
                            // Clears the pages pushed on the old detail before the detail is
                            // replaced by the new page.
                            await masterDetail.Detail.Navigation.PopToRootAsync();
                            SolriTraNavigationPage mdPage = new SolriTraNavigationPage(page);

                            masterDetail.Detail = mdPage;
                        }
                        else {
                            //no masterdetail page so just open the page as a modal
                            await navigation.PushModalAsync(new SolriTraNavigationPage(page));
                        }
                        break;
                    default:
                        // Pushes the bare page, without a SolriTraNavigationPage around it, onto
                        // the current navigation.
                        await navigation.PushAsync(page);
                        Debug.WriteLine("NavigationStart if all else fails");
                        break;
                }
            }
        }

        /// <summary>
        /// Entries are mutable so that Configure can update a key in place.
        /// </summary>
        class NavigationConfiguration
		{
			public Type Type { get; set; }
			public NavigationStyle Style { get; set; }
			public static NavigationConfiguration From (Type type, NavigationStyle style)
			{
				return new NavigationConfiguration
				{
					Type = type,
					Style = style
				};
			}
		}

		/// <summary>
		/// A repeated key overwrites the earlier type and style; with no style given, the page is
		/// pushed as a NavigationPage.
		/// </summary>
		public void Configure (string pageKey, Type pageType, NavigationStyle navStyle = NavigationStyle.NavigationPage)
		{
			lock (pagesByKey) {
				if (pagesByKey.ContainsKey(pageKey))
				{
					pagesByKey[pageKey].Type = pageType;
					pagesByKey[pageKey].Style = navStyle;
				}
				else
				{
					pagesByKey.Add(pageKey, NavigationConfiguration.From (pageType, navStyle));
				}
			}
		}

		public void Initialize (INavigation navigation)
		{
            this.navigation = navigation;
        }

        public void InitializeMasterDetail<TMasterDetail>()
	        where TMasterDetail : MasterDetailPage, new()
		{
            // Each call of the factory builds a new instance. NavigateTo calls it only while
            // masterDetail is null, so a new root followed by a master-detail navigation gets a
            // fresh menu page.
            masterDetailFactory = () => new TMasterDetail();
        }
    }
}
