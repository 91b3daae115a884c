/*
 * Message type carrying one boolean, Refresh, whose value the sender sets.
 */
namespace SolriTra.Mobile
{
    public class RefreshDataMessage
    {
        public bool Refresh { get; set; }
    }
}
