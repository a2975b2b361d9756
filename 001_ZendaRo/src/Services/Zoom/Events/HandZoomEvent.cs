/*
 * Prism pub-sub event carrying a UserHandStatus, which pairs a Zoom user id with a Low flag.
 */
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class HandZoomEvent : PubSubEvent<UserHandStatus>
    {
    }
}
