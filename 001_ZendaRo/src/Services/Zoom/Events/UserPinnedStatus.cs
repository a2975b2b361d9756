/*
 * Event payload pairing a Zoom user id with a UserPinnedState, both set by the constructor.
 */
namespace ZendaRo.Services.Zoom.Events
{
    public class UserPinnedStatus : UserZoomEvent
    {
        public UserPinnedStatus(uint userId, UserPinnedState state)
        {
            ZoomUserId = userId;
            State = state;
        }

        public UserPinnedState State { get; }
    }
}
