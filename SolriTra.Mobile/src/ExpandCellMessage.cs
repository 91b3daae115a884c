/*
 * Message type with one boolean, Expand, whose value the sender sets.
 */
namespace SolriTra.Mobile
{
    public class ExpandCellMessage
    {
        public bool Expand { get; set; }
    }
}
