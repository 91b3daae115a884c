/*
 * Shows a topic's room as an icon cell and, when the topic has a floor plan link, lets a tap open
 * that link. Init sets the text and icon, stores the topic, and searches its Info entries for one
 * named "floorplan" with a non-blank value. The base constructor turns the call-to-action on, so
 * Init turns it off again whenever no such link exists.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class LocationCellViewModel : CallToActionIconCellViewModel
    {
        private Topic Topic { get; set; }

        private string FloorPlanLink { get; set; }

        private static readonly string TBD = "TBD";

        private bool isEnabled;

        public LocationCellViewModel(ViewModelCommonServices services)
            : base(services)
        {

        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                Set(() => IsEnabled, ref isEnabled, value);
            }
        }

        public void Init(Topic topic)
        {
            // A blank or whitespace Room shows "TBD"; Room "204" shows "Room: 204".
            Init(string.IsNullOrWhiteSpace(topic.Room) ? TBD : "Room: " + topic.Room, null, "location_icon");

            Topic = topic;

            if (Topic.Info != null && Topic.Info.Count > 0)
            {
                var floorPlanInfo = this.Topic.Info.FirstOrDefault(i => i.Name == "floorplan");

                if (floorPlanInfo != null && !string.IsNullOrWhiteSpace(floorPlanInfo.Value))
                {
                    FloorPlanLink = floorPlanInfo.Value;
                    CallToActionEnabled = true;
                    // IsEnabled is only ever set true here, so a cell without a floor plan keeps
                    // its default false.
                    IsEnabled = true;
                }
                else
                {
                    CallToActionEnabled = false;
                }
            }
            else
            {

                CallToActionEnabled = false;
            }

        }

        #region region commmand

        public RelayCommand callToActionCommand;
        public override RelayCommand CallToActionCommand
        {
            get
            {
                // Created once and cached. new Uri throws for text that is not an absolute URI.
                return callToActionCommand ?? (callToActionCommand = new RelayCommand(() =>
                {
                    if (!string.IsNullOrWhiteSpace(FloorPlanLink))
                    {

                        DependencyService.Get<INativeServices>().LaunchUriAsync(new Uri(FloorPlanLink));

                    }
                }));
            }
        }

        #endregion

    }
}
