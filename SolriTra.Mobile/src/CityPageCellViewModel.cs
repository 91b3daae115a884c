/*
 * Builds a row for a kind of place near the venue, which opens the device's maps app. Init stores
 * a URL-ready query and, in one overload, a "latitude,longitude" string. MapUri builds a
 * maps.apple.com address on iOS and a geo: URI on other platforms. Selecting the row logs the
 * click and opens that URI.
 */
using System;
using System.Globalization;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// A point-of-interest category near the venue; selecting it opens the platform's maps with
    /// the query, around the coordinates when they are known.
    /// </summary>
    public class CityPageCellViewModel : IconCellViewModel
    {
        string query;
        /// <summary>
        /// This is "lat,long" text, or null when the location is not known.
        /// </summary>
        string coordinates;
        RelayCommand<object> itemSelectedCommand;

        public CityPageCellViewModel(ViewModelCommonServices services) : base(services)
        {
            IconBackgroundColor = Colors.PrimaryApplicationColor;
        }

        /// <summary>
        /// Callers pass longitude before latitude, but the stored text puts latitude first.
        /// </summary>
        public void Init(string title, string subtitle, string icon, string query, double longitude, double latitude)
        {
            // The four-argument Init runs first and clears the coordinates, which are then set
            // again here. Reversing these two steps would lose them.
            Init(title, subtitle, icon, query);
            // Invariant culture keeps a dot as the decimal separator, so it cannot clash with the
            // comma. For example, latitude 40.5 and longitude -73.9 give "40.5,-73.9".
            coordinates = string.Format(CultureInfo.InvariantCulture, "{0},{1}", latitude, longitude);
        }

        public void Init(string title, string subtitle, string icon, string query)
        {
            Init(title, subtitle, icon);
            // Spaces become "+" for the URL, so "coffee shops" becomes "coffee+shops". A null
            // query throws here.
            this.query = query.Replace(" ", "+");
            // Clears any coordinates left from an earlier Init that had a location.
            coordinates = null;
        }

        /// <summary>
        /// iOS: http://maps.apple.com/?q=...&amp;sll=lat,long; others: geo:lat,long?q=...
        /// </summary>
        public Uri MapUri
        {
            get
            {
                // On iOS, "&sll=" plus the coordinates is appended only when the coordinates are
                // known.
                if (Device.OS == TargetPlatform.iOS)
                    return new Uri("http://maps.apple.com/" + query + (coordinates == null ? string.Empty : "&sll=" + coordinates));
                // On other platforms, "0,0" stands in for the location when no coordinates were
                // given.
                return new Uri("geo:" + (coordinates ?? "0,0") + query);
            }
        }

        public override RelayCommand<object> ItemSelectedCommand
        {
            get
            {
                return itemSelectedCommand ?? (itemSelectedCommand = new RelayCommand<object>(obj =>
                {
                    // The label joins the fixed prefix with the row's title.
                    LogEvent("Places - City", EventActions.Click, EventLabels.POIClicked + Title);
                    Device.OpenUri(MapUri);
                }));
            }
        }
    }
}
