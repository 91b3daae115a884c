/*
 * Builds a day-grouped agenda list for a schedule page and keeps it refreshable. The constructor
 * starts a load through ProgramMediator, wrapped in a NotifyTaskCompletion that the view binds to.
 * GetAgendaData sorts agenda items by start time, groups them by calendar date and sets the
 * subtitle from the stored statistics. RefreshListData reloads the mediator's data and then reruns
 * GetAgendaData through RefreshAgendaData. ScrollToNowPosition reads the loaded groups and sends a
 * scroll message to the AgendaPage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class AgendaCatalogPageViewModel : BasePageViewModel
	{
		readonly ProgramMediator ProgramMediator;
		RelayCommand goToNowCommand, goToMyCalendarCommand;
		NotifyTaskCompletion<IEnumerable<Grouping<DateTime, Agenda>>> agendaLoader;

		public AgendaCatalogPageViewModel(ViewModelCommonServices services, ProgramMediator programMediator) : base(services)
		{
			ProgramMediator = programMediator;
			AgendaLoader = new NotifyTaskCompletion<IEnumerable<Grouping<DateTime, Agenda>>>(GetAgendaData());
			Title = "SCHEDULE AT A GLANCE";
			LogView("AgendaCatalogPage");
		}

		#region BoundData
		public RelayCommand GoToNowCommand
		{
			get
			{
				return goToNowCommand ?? (goToNowCommand = new RelayCommand(ScrollToNowPosition));
			}
		}

		public RelayCommand GoToMyCalendarCommand
		{
			get
			{
				return goToMyCalendarCommand ??
				(goToMyCalendarCommand = new RelayCommand(() => NavigationService.NavigateTo("MyCalendarPage")));
			}
		}

        public NotifyTaskCompletion<IEnumerable<Grouping<DateTime, Agenda>>> AgendaLoader
        {
            get
            {
                return agendaLoader;
            }
            set
            {
				Set(() => AgendaLoader, ref agendaLoader, value);
            }
        }

		public void RefreshAgendaData()
		{
			try
			{
				if(AgendaLoader == null)
				{
					AgendaLoader = new NotifyTaskCompletion<IEnumerable<Grouping<DateTime, Agenda>>>(GetAgendaData());
				}
				else
				{
					// Restarting the existing loader instead of replacing it keeps AgendaLoader
					// pointing at the same object.
					AgendaLoader.Start(GetAgendaData());
				}
			}
			catch(Exception ex)
			{
				HandleException(ex);
			}
		}

		async Task<IEnumerable<Grouping<DateTime, Agenda>>> GetAgendaData()
		{
			try
			{
				var results = await ProgramMediator.GetAllAgenda();
				Log.Debug("GetAgendaData - Count: {0}", results.Count);
				var agendaByDay = 
					results
					.OrderBy(x => x.Start)
					.GroupBy(x => x.Start.Date)
					.Select(x => new Grouping<DateTime, Agenda>(x.Key, x));

				var stats = await ProgramMediator.GetStatistics<Agenda>();
				// The subtitle is set as a side effect of every load, using month/day/two-digit
				// year and 12-hour time.
				Subtitle = String.Format("Updated {0:M/d/y h:mm tt}", stats.LastUpdated);

				return agendaByDay;
			}
			catch(Exception ex)
			{
				HandleException(ex);
			}
			// On any failure the caller gets an empty list rather than null, so the Any() check in
			// ScrollToNowPosition returns early.
			return new List<Grouping<DateTime, Agenda>>();
		}
		#endregion BoundData

		public void ScrollToNowPosition()
		{
			try
			{
				if(!AgendaLoader.Result.Any())
					return;

				var now = DateTime.Now;

				//Get the closest prior or future day
				var items = AgendaLoader.Result.OrderBy(grp => grp.Key - now);
				var group = items.FirstOrDefault(g => g.Any(a => a.Finish > now));
				// This is the fallback when no session is unfinished: the last item of the latest
				// day, with group left null.
				var item = items.Last().LastOrDefault();

				// Only unfinished sessions are kept, and the smallest Start - now wins, so a
				// session already in progress can be chosen over a later one.
				if(group != null)
				{
					//Determine closest session
					item = 
						group.Where(a => now <= a.Finish)
						.OrderBy(s => s.Start - now).FirstOrDefault();
				}

				// The second type argument limits delivery to recipients of type AgendaPage.
				Messenger.Default.Send<ScrollToPositionMessage, AgendaPage>(new ScrollToPositionMessage
				{ 
					Item = item,
					Group = group,
					Position = ScrollToPosition.Start,
					Animate = true
				});
			}
			catch(Exception ex)
			{
				HandleException(ex);
			}
		}

		public RelayCommand RefreshListData
		{
			get
			{
				return refreshListData ?? 
					(refreshListData = new RelayCommand(async () => 
				{
					try
					{
						// The mediator's data must be reloaded before RefreshAgendaData rereads
						// it.
						await ProgramMediator.LoadData(ProgramMediator.GetAgenda);
						RefreshAgendaData();
					}
					catch(Exception ex)
					{
						HandleException(ex);
					}
				}));
			}
		}
		RelayCommand refreshListData;

    }
}
