/*
 * Prism pub-sub event carrying a single boolean payload for the mic AGC setting.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class MicAGCZoomEvent : PubSubEvent<bool>
    { }
}
