/*
 * Toggles the tapped session in the user's schedule through ScheduleMediator, logs the click with
 * the session title, updates the button icon, and shows the mediator's message when the response
 * reports failure. IsWorking stays true while this runs.
 */
using System;
using System.Threading.Tasks;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    public partial class SessionCellViewModel
    {
        /// <summary>
        /// The row's "+" / check button: adds the session to the schedule, or removes it.
        /// </summary>
        public async Task HandleButtonTapCommand()
        {
            IsWorking = true;
            try
            {
                var adding = !Topic.AddedToSchedule;
                var response = adding ? await ScheduleMediator.AddSessionToSchedule(Topic) : await ScheduleMediator.RemoveSessionFromSchedule(Topic);
                LogEvent("Schedule", EventActions.Click, (adding ? EventLabels.AddToMyCalendar : EventLabels.RemoveFromCalendar) + Topic.Title);
                // The icon follows Topic.AddedToSchedule as it stands after the mediator call, not
                // the change that was requested in adding.
                ButtonIconSource = Topic.AddedToSchedule ? CheckButton : PlusButton;
                if (!response.Success)
                    await DialogService.ShowMessage(response.Message, ExceptionMessages.CalendarDialogTitle);
            }
            catch (Exception e)
            {
                HandleException(e, true);
            }
            IsWorking = false;
        }
    }
}
