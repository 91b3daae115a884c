/*
 * Carries an unread message count together with a flag saying whether a view should refresh; the
 * constructor sets both.
 */
namespace SolriTra.Mobile
{
    public class InboxUpdatedMessage
    {
        public InboxUpdatedMessage(bool refreshView, int unread)
        {
            this.RefreshView = refreshView;
            this.UnreadMessageCount = unread;
        }

        public bool RefreshView { get; set; }
        public int UnreadMessageCount { get; set; }
    }
}
