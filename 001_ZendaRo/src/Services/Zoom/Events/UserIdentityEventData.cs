/*
 * Event payload pairing Zoom and API user ids with identity data.
 */
using ZendaRo.Models;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserIdentityEventData : GalsanorUserZoomEvent
    {
        public UserIdentityData UserIdentity { get; set; }
    }
}
