using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Asks an ExpoPage (token: the company id) to scroll its map to Coordinates.
    /// </summary>
    public class ScrollToCoordinatesMessage
    {
        public Point Coordinates { get; set; }
    }
}
