/*
 * Carries a company and its booth coordinates as one navigation parameter, which the detail page
 * passes when it opens the expo map.
 */
using Albevo.Mobile.Domain;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class MapParameter
    {
        public MapParameter(Company company, Xamarin.Forms.Point coordinates)
        {
            Company = company;
            Coordinates = coordinates;
        }

        public Company Company { get; set; }
        public Xamarin.Forms.Point Coordinates { get; set; }
    }
}
