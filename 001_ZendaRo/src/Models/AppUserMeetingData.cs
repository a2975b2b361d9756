using Prism.Mvvm;

namespace ZendaRo.Models
{
    /// <summary>
    /// The signed-in user's own state in the current meeting, shared by the training page's view
    /// models. The user is host while hosting the training and holding the meeting's host role.
    /// </summary>
    public class AppUserMeetingData : BindableBase
    {
        private uint zoomUserId;
        private bool isHost;

        public uint ZoomUserId
        {
            get => zoomUserId;
            set => SetProperty(ref zoomUserId, value);
        }

        public bool IsHost
        {
            get => isHost;
            private set => SetProperty(ref isHost, value);
        }

        public void SetHostStatus(LiveTrainingRole role, bool isZoomHost)
        {
            IsHost = role == LiveTrainingRole.Host && isZoomHost;
        }

        public void SetHostStatus(LiveTrainingRole role, uint hostZoomUserId)
        {
            SetHostStatus(role, ZoomUserId != 0 && hostZoomUserId == ZoomUserId);
        }

        public void Clear()
        {
            ZoomUserId = 0;
            IsHost = false;
        }
    }
}
