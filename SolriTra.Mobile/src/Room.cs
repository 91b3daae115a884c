/*
 * Plain room entity with a name, a publish flag and a nullable capacity, so a room may have no
 * capacity value.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class Room : BaseEntity
    {
        public Room()
        {
        }

        public string Name { get; set; }
        public int? Capacity { get; set; }
        public bool Publish { get; set; }
    }
}
