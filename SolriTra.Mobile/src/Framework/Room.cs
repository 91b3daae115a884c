/*
 * Describes a room: its id, name, publish flag and an optional capacity.
 */
namespace SolriTra.Mobile.Framework
{
    public class Room
    {   
        public Room(){}
        public string Id { get; set; }
        public string Name { get; set; }
        public int? Capacity { get; set; }
        public bool Publish { get; set; }
    }
}
