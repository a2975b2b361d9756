/*
 * Event payload pairing a Zoom user id with whether that user is spotlighted.
 */
namespace ZendaRo.Services.Zoom.Events
{
    public class UserSpotlightedStatus : UserZoomEvent
    {
        public UserSpotlightedStatus(uint userId, bool spotlighted)
        {
            ZoomUserId = userId;
            IsSpotlighted = spotlighted;
        }

        public bool IsSpotlighted { get; }
    }
}
