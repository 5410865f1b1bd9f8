/*
 * Keeps the unread alert count and copies each change onto the app's badge through the platform's
 * IUnreadBadge.
 */
using Xamarin.Forms;

namespace UnreadBadge
{
    public static class BadgeManager
    {
        private static int alertsCount;

        // the app's badge shows the number of unread alerts, and none at 0
        public static int AlertsCount
        {
            get { return alertsCount; }
            set
            {
                alertsCount = value;
                // The service is looked up on every set, so it must be registered before the first
                // assignment. Negative values go to SetBadge.
                IUnreadBadge badge = DependencyService.Get<IUnreadBadge>();
                if (value == 0)
                {
                    badge.ClearBadge();
                }
                else
                {
                    badge.SetBadge(value);
                }
            }
        }
    }
}
