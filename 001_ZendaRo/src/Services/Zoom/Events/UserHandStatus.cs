/*
 * Event payload pairing a Zoom user id with a Low hand flag.
 */
namespace ZendaRo.Services.Zoom.Events
{
    public class UserHandStatus : UserZoomEvent
    {
        public UserHandStatus(uint zoomUserId, bool low)
        {
            ZoomUserId = zoomUserId;
            Low = low;
        }

        public bool Low { get; }
    }
}
