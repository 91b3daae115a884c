/*
 * Sets up the app once, at construction. It points the common service locator at SimpleIoc and
 * registers the page keys, each with a page type and a navigation style. It then runs the two
 * bootstrap routines, the first with the navigation service, a dialog service and a shared
 * Settings object. After that it installs the shared XAML resources, starts the AppHub and shows
 * WelcomePage as the first root. The navigation service gets only a master-detail factory here.
 * OnResume forwards the platform resume to the static Resumed event.
 */
using System;
using Xamarin.Forms;
using Albevo.Mobile;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using SolriTra.Mobile.Views;
using SolriTra.Mobile.Helpers;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public class App : Application
	{
	    #region AppHub
	    
	    AppHub AppHub;
	    
	    #endregion

		#region Device Info
		
	    public static double Density;
	    public static double ScreenWidth;
	    public static double ScreenHeight;
		
		#endregion

		static ServiceLocatorProvider locatorProvider;
		public App ()
		{
			// A fresh Application has no MainPage, so setup runs on construction; the check skips
			// all of it if a main page is already set.
			if (MainPage == null)
			{
                // Comes first so that lookups through ServiceLocator made from here on reach
                // SimpleIoc.Default.
                ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

                var navigationService = new NavigationService();
                // Keys are the strings NavigateTo takes. NewRoot replaces the root page and drops
                // the master-detail page, MasterDetailPage swaps the menu's detail, NavigationPage
                // pushes onto the detail's stack, and Modal opens over the current page. While no
                // master-detail page exists, NavigationPage and MasterDetailPage fall back to a
                // modal.
                navigationService.Configure("WelcomePage", typeof(Views.WelcomePage), NavigationStyle.NewRoot);
                navigationService.Configure("SchedulePage", typeof(SchedulePage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("EvaluationsPage", typeof(EvaluationsTabbedPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("EvaluationsDetailPage", typeof(EvaluationDetailsPage), NavigationStyle.Modal);
                navigationService.Configure("MyCalendarPage", typeof(MyCalendarPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("PeoplePage", typeof(AttendeesPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("MyDocuments", typeof(MyDocuments), NavigationStyle.MasterDetailPage);
                navigationService.Configure("MyConferencePage", typeof(MyConferencePage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("AttendeeDetailPage", typeof(AttendeeDetailsPage), NavigationStyle.NavigationPage);
                navigationService.Configure("PlacesPage", typeof(PlacesPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("SessionDetailsPage", typeof(SessionDetailsPage), NavigationStyle.NavigationPage);
                navigationService.Configure("FilterPage", typeof(FilterPage), NavigationStyle.Modal);
                navigationService.Configure("EvaluationsFormPage", typeof(EvaluationsFormPage), NavigationStyle.Modal);
                navigationService.Configure("AttributeListPage", typeof(AttributeListPage), NavigationStyle.Modal);
                navigationService.Configure("WebViewPage", typeof(WebViewPage), NavigationStyle.Modal);
                navigationService.Configure("SponsorsAndExhibitors", typeof(SponsorsAndExhibitorsTabbedPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("CompanyDetails", typeof(CompanyDetailPage), NavigationStyle.NavigationPage);
                navigationService.Configure("VenueDetails", typeof(VenueDetailsPage), NavigationStyle.NavigationPage);
                navigationService.Configure("MessagesPage", typeof(MessagesTabbedPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("MessagesThreadPage", typeof(MessagesThreadPage), NavigationStyle.NavigationPage);
                navigationService.Configure("MessageComposePage", typeof (MessageComposePage), NavigationStyle.Modal);
                navigationService.Configure("SearchPage", typeof (SearchTabbedPage), NavigationStyle.Modal);
                navigationService.Configure("ExpandedDescriptionModalPage", typeof (ExpandedDescriptionModalPage), NavigationStyle.Modal);
                navigationService.Configure("SettingsPage", typeof (SettingsPage), NavigationStyle.MasterDetailPage);
                navigationService.Configure("ExpoPage", typeof(ExpoPage), NavigationStyle.NavigationPage);

                // The same Settings instance goes to the bootstrap and is read below for the
                // push-notification choice.
                var settings = new Settings();
                Bootstrap.Run(navigationService, new DialogService(), settings);

				Framework.Bootstrap.Run ();

                // SetAppResources replaces the whole resource dictionary. It runs before any page
                // is created so that WelcomePage and later pages can resolve the converter and
                // selector keys.
                SetAppResources();
                
                #region AppHub initialization
                
                // Resolved from SimpleIoc.Default after both bootstrap runs; GetInstance throws if
                // no AppHub registration exists at this point.
                AppHub = SimpleIoc.Default.GetInstance<AppHub>();
                AppHub.Init ();
                
                #endregion

                // Push notifications are on until the user turns them off in the settings; a stored
                // choice to turn them off also undoes the registration the platform made at start.
                if (!Properties.ContainsKey(SettingsKeys.PushNotifications))
                    settings.PushNotificationsEnabled = true;
                else if (!settings.PushNotificationsEnabled)
                    DependencyService.Get<INativeServices>()?.TogglePushNotifications(false);

                // Stores only a factory; no MainMasterDetailPage exists until the first navigation
                // with the MasterDetailPage style.
                navigationService.InitializeMasterDetail<MainMasterDetailPage>();

                MainPage = new WelcomePage();

			    // Until a master-detail page or a new root takes over, pushes and modals go
			    // through the welcome page's navigation.
			    navigationService.Initialize(MainPage.Navigation);
			}
		}

        /// <summary>
        /// Static, so subscribers need no App reference, and they stay attached until they
        /// unsubscribe.
        /// </summary>
        public static event EventHandler Resumed;

		protected override void OnStart ()
		{
		}

		protected override void OnSleep ()
		{			
		}

		protected override void OnResume ()
		{	
			// The delegate is copied first so that a subscriber removing itself between the null
			// check and the call cannot leave a null to invoke.
			var handler = Resumed;
			if (handler != null) 
			{
				handler(this, EventArgs.Empty);
			}
		}
		
		private void SetAppResources()
		{
		    // Any resource added before this call is discarded along with the old dictionary.
		    Application.Current.Resources = new ResourceDictionary();
		    Application.Current.Resources.Add("ImageSourceCachedConverter", new ImageSourceCachedConverter());
		    Application.Current.Resources.Add("EvaluationTypeConverter", new EvaluationTypeConverter());
		    Application.Current.Resources.Add("NotConverter", new NotConverter());
		    Application.Current.Resources.Add("UriImageSouceConverter", new UriImageSouceConverter());

		    // Only the long-text and single-choice question templates are set on the selector.
		    var questionPageSelector = new EvaluationQuestionPageTemplateSelector
		                                   {
		                                       LongTextQuestionTemplate = new DataTemplate(typeof (EvaluationFormLongTextPage)),
		                                       SingleChoiceQuestionTemplate = new DataTemplate(typeof (EvaluationFormSingleChoicePage))
		                                       
		                                   };
		    Application.Current.Resources.Add("EvaluationQuestionPageTemplateSelector", questionPageSelector);
		}
	}
}
