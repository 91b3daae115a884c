/*
 * Pairs a name with several string values.
 */
namespace SolriTra.Mobile.Framework
{
    public class RelatedInfo
    {
        public RelatedInfo(){}
        public string Name { get; set; }
        public string[] Values { get; set; }
    }
}
