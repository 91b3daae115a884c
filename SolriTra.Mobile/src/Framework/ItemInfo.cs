/*
 * Pairs a display name with a string value.
 */
namespace SolriTra.Mobile.Framework
{
    public class ItemInfo
    {
        public ItemInfo()
        {

        }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
