/*
 * Event payload that copies a Zoom SDK user audio status into plain properties when constructed:
 * user id, audio type and status.
 */
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserAudioStatus : UserZoomEvent
    {
        public UserAudioStatus(IUserAudioStatusDotNetWrap userAudioStatus)
        {
            ZoomUserId = userAudioStatus.GetUserId();
            AudioType = userAudioStatus.GetAudioType();
            AudioStatus = userAudioStatus.GetStatus();
        }

        public AudioType AudioType { get; }
        public AudioStatus AudioStatus { get; }
    }
}
