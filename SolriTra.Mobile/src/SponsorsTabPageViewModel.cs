/*
 * Builds the sponsor list, grouped alphabetically, for the Sponsors tab. The constructor starts
 * GetCompanyData at once and wraps it in a NotifyTaskCompletion, so the page binds to
 * GroupedCompanies while the data loads. Each company becomes an ExhibitorsCellViewModel created
 * through ViewModelBinder. The cells are then sorted by title and grouped by their first
 * character.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using Albevo.Mobile.Bindables;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class SponsorsTabPageViewModel : BasePageViewModel
    {
        private ExhibitorsCellViewModel selectedItem;
		private NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> groupedCompanies;

		private readonly SponsorExhibitorsMediator ExhibitorsMediator;

        public SponsorsTabPageViewModel(ViewModelCommonServices services, SponsorExhibitorsMediator exhibitorMediator) : base(services)
		{
			Title = "Sponsors";
			ExhibitorsMediator = exhibitorMediator;

			// The load starts only here; nothing shown reloads the list later.
			GroupedCompanies = new NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>>(GetCompanyData());
		}

        public ExhibitorsCellViewModel SelectedItem
        {
	        get
	        {
		        return selectedItem;
	        }
	        set
	        {
		        Set(() => SelectedItem, ref selectedItem, value);
	        }
        }

		public NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> GroupedCompanies
		{
			get
			{
				return groupedCompanies;
			}
			set
			{
				Set(() =>GroupedCompanies, ref groupedCompanies, value);
			}
		}

		private async Task<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> GetCompanyData()
		{
			try
			{
				List<Company> companies = await ExhibitorsMediator.GetAllCompanies();
				if (companies != null && companies.Count > 0)
				{
					var exhibitors = new List<ExhibitorsCellViewModel>();

					foreach (var comp in companies)
					{
						var cell = ViewModelBinder.GetViewModel<ExhibitorsCellViewModel>();
						cell.Init(comp);
						exhibitors.Add(cell);
					}

					// Titles starting with a digit share the key "#", and letters are uppercased:
					// titles "zeta", "Alpha" and "42 Co" sort as "42 Co", "Alpha", "zeta" and give
					// groups "#", "A" and "Z" in that order. An empty title throws at Title[0],
					// and the catch below turns that into an empty list.
					var groupedCompanies = exhibitors.OrderBy(sp => sp.Title)
						.GroupBy(sp => char.IsNumber(sp.Title[0]) ? '#' : char.ToUpper(sp.Title[0]))
						.Select(x => new Grouping<string, ExhibitorsCellViewModel>(x.Key.ToString(), x));

					return new ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>(groupedCompanies);
				}
			}
			catch (System.Exception ex)
			{
				HandleException(ex);
			}

			// A null or empty company list, or a caught exception, yields an empty collection
			// rather than null.
			return new ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>();
		}
    }
}
