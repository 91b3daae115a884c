using System.Collections.Generic;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Places tabs: the expo maps are read in the constructor, because PlacesPage adds one tab per
    /// map right after binding.
    /// </summary>
    public class PlacesTabViewModel : BasePageViewModel
    {
        public PlacesTabViewModel(ViewModelCommonServices services, SponsorExhibitorsMediator exhibitorsMediator) : base(services)
        {
            Title = "Places";
            ExpoMaps = exhibitorsMediator.GetExpoMaps() ?? new List<ExpoMapItem>();
            LogView("Places");
        }

        public List<ExpoMapItem> ExpoMaps { get; private set; }
    }
}
