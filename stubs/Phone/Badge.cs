// Stand-in for the phone's side of IUnreadBadge (on a phone, the Android or iOS head implements it):
// records the app's badge as a line "badge <count>" or "badge cleared" on standard output.
using System;
using UnreadBadge;

namespace Phone
{
    public sealed class Badge : IUnreadBadge
    {
        public void ClearBadge() => Console.WriteLine("badge cleared");

        public void SetBadge(int badgeNumber, string title = null) => Console.WriteLine("badge " + badgeNumber);
    }
}
