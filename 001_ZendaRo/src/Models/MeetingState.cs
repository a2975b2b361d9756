using Prism.Mvvm;

namespace ZendaRo.Models
{
    /// <summary>
    /// Meeting state of one participant as the tiles show it.
    /// </summary>
    public class MeetingState : BindableBase
    {
        private bool isMicMuted;
        private bool isVideoOn;
        private bool isPinned;
        private bool isSpotlighted;
        private bool isActive;

        public bool IsMicMuted { get => isMicMuted; set => SetProperty(ref isMicMuted, value); }
        public bool IsVideoOn { get => isVideoOn; set => SetProperty(ref isVideoOn, value); }
        public bool IsPinned { get => isPinned; set => SetProperty(ref isPinned, value); }
        public bool IsSpotlighted { get => isSpotlighted; set => SetProperty(ref isSpotlighted, value); }

        /// <summary>
        /// True while the participant is speaking.
        /// </summary>
        public bool IsActive { get => isActive; set => SetProperty(ref isActive, value); }
    }
}
