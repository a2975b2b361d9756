/*
 * Prism pub-sub event for active video, carrying a single uint payload.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserActiveVideoZoomEvent : PubSubEvent<uint>
    { }
}
