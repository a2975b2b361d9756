/*
 * Prism pub-sub event carrying a UserSpotlightedStatus for spotlight changes.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserSpotlightedVideoZoomEvent : PubSubEvent<UserSpotlightedStatus>
    { }
}
