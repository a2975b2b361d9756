using Newtonsoft.Json;
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    /// <summary>
    /// Zoom meeting participant simple abstraction
    /// </summary>
    public class ZoomParticipant
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ZoomParticipant(IUserInfoDotNetWrap info, bool isPinned, bool isSpotlighted)
        {
            ZoomUserId = info.GetUserID();
            IsMyself = info.IsMySelf();
            IsZoomHost = info.IsHost();
            IsMicMuted = info.IsAudioMuted();
            IsVideoOn = info.IsVideoOn();
            HasRaisedHand = info.IsRaiseHand();
            AudioType = info.GetAudioJoinType();
            // This name may carry the encoded identity produced by UserNameConverter.Encode.
            UserName = info.GetUserNameW();
            IsPinned = isPinned;
            IsSpotlighted = isSpotlighted;
        }

        public uint ZoomUserId { get; }

        /// <summary>
        /// Flag if the participant is me
        /// </summary>
        public bool IsMyself { get; }

        /// <summary>
        /// Flag if the participant is a meeting host (zoom role)
        /// </summary>
        public bool IsZoomHost { get; }

        /// <summary>
        /// Flag if the participant has muted microphone
        /// </summary>
        public bool IsMicMuted { get; }

        /// <summary>
        /// Flag if the participant has turned on a camera
        /// </summary>
        public bool IsVideoOn { get; }

        /// <summary>
        /// Flag if the participan't video stream is pinned
        /// </summary>
        public bool IsPinned { get; }

        /// <summary>
        /// Flag if the participan'ts video stream is spotlighted
        /// </summary>
        public bool IsSpotlighted { get; }

        /// <summary>
        /// Flag if the participant has 'hand raised' (?)
        /// </summary>
        public bool HasRaisedHand { get; }

        /// <summary>
        /// Current audio source of the participant
        /// </summary>
        public AudioType AudioType { get; }

        /// <summary>
        /// User name displayed in a zoom meeting
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Serializes all public properties as JSON for logging.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this, Formatting.None);
    }
}
