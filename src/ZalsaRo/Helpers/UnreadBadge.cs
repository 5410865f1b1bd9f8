/*
 * Declares badge operations for the app's unread count.
 */
namespace UnreadBadge
{
    public interface IUnreadBadge
    {
        void ClearBadge();
        void SetBadge(int badgeNumber, string title = null);
    }
}
