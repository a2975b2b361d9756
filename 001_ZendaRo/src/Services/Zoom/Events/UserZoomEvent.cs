/*
 * Base payload classes: every user event has a Zoom user id, and API user events also have an API
 * user id.
 */
namespace ZendaRo.Services.Zoom.Events
{
    public abstract class UserZoomEvent
    {
        public uint ZoomUserId { get; set; }
    }

    public abstract class GalsanorUserZoomEvent: UserZoomEvent
    {
        public int GalsanorUserId { get; set; }
    }
}
