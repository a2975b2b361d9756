/*
 * Event payload pairing a Zoom user id with its SDK VideoStatus, both set by the constructor.
 */
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserVideoStatus : UserZoomEvent
    {
        public UserVideoStatus(uint zoomUserId, VideoStatus status)
        {
            ZoomUserId = zoomUserId;
            VideoStatus = status;
        }

        public VideoStatus VideoStatus { get; }
    }
}
