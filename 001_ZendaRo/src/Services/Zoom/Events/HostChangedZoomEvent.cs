/*
 * Prism pub-sub event for host changes, carrying one unsigned integer payload.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class HostChangedZoomEvent : PubSubEvent<uint> { }
}
