/*
 * Builds the title row of a session detail list. Init copies a topic's code, title, formatted date
 * and time range into display properties, and picks a color for its track and a color that shows
 * whether the session is running now.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Albevo.Mobile.Domain.State;
using GalaSoft.MvvmLight.Command;
using SolriTra.Mobile.Framework;
using Xamarin.Forms;
using Punchclock;

namespace SolriTra.Mobile
{
    public class SessionDetailsTitleCellViewModel : BaseDynamicListViewCellViewModel
    {
        string addedToScheduleIndicatorImage;

        public SessionDetailsTitleCellViewModel(ViewModelCommonServices services) : base(services)
        {
            this.CellType = CellTypes.Title;
        }

        public string SessionCode { get; set; }
        public string SessionTitle { get; set; }
        public string Time { get; set; }
        public string StartDate { get; set; }
        public bool IsFavorited { get; set; }
        public bool Recommended { get; set; }
        public bool IsAdded { get; set; }
        /// <summary>
        /// Only this property raises change notification; the others are plain, so changes to them
        /// after binding are not shown.
        /// </summary>
        public string AddedToScheduleIndicatorImage
        {
            // force a change event when the image is set so that the view updates
            get { return addedToScheduleIndicatorImage; }
            set { this.Set(() => AddedToScheduleIndicatorImage, ref addedToScheduleIndicatorImage, value); }
        }
        public Color TrackColor { get; set; }
        public Color TimeColor { get; set; }

        public void Init(Topic topic, bool recommended) {
            SessionCode = topic.Code;
            SessionTitle = topic.Title;
            StartDate = topic.Start.ToString("dddd, MMMM dd");
            // Gives a range such as "9:00 AM - 10:30 AM"; the AM/PM marker follows the current
            // culture.
            Time = string.Format("{0} - {1}", topic.Start.ToString("h:mm tt"), topic.Finish.ToString("h:mm tt"));
            Recommended = recommended;

            // Without a hex code, TrackColor keeps its earlier or default value.
            if (topic.HexColorCode != null)
            {
                TrackColor = Color.FromHex(topic.HexColorCode);
            }

            // Red only while the session is strictly between start and finish: for a 9:00 to 10:00
            // session, 9:30 shows red and exactly 10:00 shows white.
            if (topic.Start < DateTime.Now && topic.Finish > DateTime.Now) {
                TimeColor = Color.Red;
            } else {
                TimeColor = Color.White;
            }
        }

    }
}
