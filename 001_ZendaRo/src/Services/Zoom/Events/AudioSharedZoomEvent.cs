/*
 * Prism pub-sub event for audio sharing, carrying one boolean value.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class AudioSharedZoomEvent: PubSubEvent<bool>
    { }
}
