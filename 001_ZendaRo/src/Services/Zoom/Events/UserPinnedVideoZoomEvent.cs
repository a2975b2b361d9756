/*
 * Prism pub-sub event carrying a UserPinnedStatus for pinned video changes.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserPinnedVideoZoomEvent : PubSubEvent<UserPinnedStatus>
    { }
}
