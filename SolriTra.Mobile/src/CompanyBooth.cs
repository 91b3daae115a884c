using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// An exhibitor and the rectangle of its booth on an expo map.
    /// </summary>
    public class CompanyBooth
    {
        public CompanyBooth(Company company, Rectangle boothCoordinates)
        {
            Company = company;
            BoothCoordinates = boothCoordinates;
        }

        public Company Company { get; set; }

        public Rectangle BoothCoordinates { get; set; }
    }
}
