/*
 * Holds a single name and value pair describing a registrant.
 */
namespace SolriTra.Mobile.Framework
{
    public class RegistrantInfo
    {
        public RegistrantInfo(){}
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
