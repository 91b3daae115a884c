/*
 * Stored entity that pairs a Name with a Value, both plain strings.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class ItemInfo : BaseEntity
    {
        public ItemInfo()
        {
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
