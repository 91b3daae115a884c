/*
 * Shows one VenueItem on a detail page. Init sets the title and the venue, raises a change for
 * every property at once, and logs the visit. The read-only properties forward the venue's fields.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile
{
    /// <summary>
    /// One venue's details, read from the VenueItem that Init receives.
    /// </summary>
    public class VenueDetailPageViewModel : BasePageViewModel
    {
        VenueItem venue;

        public VenueDetailPageViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        public VenueItem Venue
        {
            get { return venue; }
            set { Set(() => Venue, ref venue, value); }
        }

        /// <summary>
        /// Each of these forwards Venue through ?., so it reads null until Init has set a venue.
        /// </summary>
        public string Name { get { return Venue?.Name; } }
        public string Address { get { return Venue?.Address; } }
        public string Description { get { return Venue?.Description; } }
        public string Phone { get { return Venue?.Phone; } }
        public string Website { get { return Venue?.Website; } }
        public string ContactUs { get { return Venue?.ContactUs; } }
        public string ImageUrl { get { return Venue?.ImageUrl; } }
        public List<Floorplan> Floorplans { get { return Venue?.Floorplans; } }

        public void Init(VenueItem venueItem)
        {
            // Init needs a non-null venueItem, because its Name is read first, for the title.
            Title = venueItem.Name;
            Venue = venueItem;
            // The page is already bound, so every property above is raised at once.
            RaisePropertyChanged(string.Empty);
            LogEvent("Places - Venue", EventActions.Click, EventLabels.VenueDetailsClicked + venueItem.Name);
        }
    }
}
