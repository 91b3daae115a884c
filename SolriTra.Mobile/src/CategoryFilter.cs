/*
 * Stores a category filter row holding a Name, a SystemId string and an integer Order, with no
 * parent link.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class CategoryFilter : BaseEntity
    {
        public CategoryFilter()
        {
        }

        public string Name { get; set; }
        public string SystemId { get; set; }
        public int Order { get; set; }
    }
}
