/*
 * Prism pub-sub event carrying a UserPinnedStatus, which pairs a Zoom user id with a pin state.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class ForcePinZoomEvent : PubSubEvent<UserPinnedStatus>
    { }
}
