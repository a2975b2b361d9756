/*
 * Prism pub-sub event carrying one boolean for the original mic audio setting.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class OriginalMicAudioZoomEvent : PubSubEvent<bool>
    { }
}
