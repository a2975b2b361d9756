/*
 * Keeps one meeting participant for the tiles, built from a Zoom participant snapshot or from a
 * stats message. Update(ZoomParticipant) refreshes identity and meeting flags,
 * Update(UserStatsEventData) replaces the stats, and Update(User) replaces the user outright. User
 * and UserStats raise change notifications through BindableBase. MeetingState stays one object for
 * the participant's life, and its own flags notify.
 */
using Prism.Mvvm;
using ZendaRo.Services.Zoom;
using ZendaRo.Services.Zoom.Events;
using ZendaRo.Util;

namespace ZendaRo.Models
{
    /// <summary>
    /// One meeting connection: its Zoom id, the platform user decoded from its meeting name, its
    /// meeting state and the training stats it sent.
    /// </summary>
    public class ParticipantData : BindableBase
    {
        private User user;
        private UserStatsData userStats;
        private bool isHidden;

        public ParticipantData(ZoomParticipant participant)
        {
            Update(participant);
        }

        public ParticipantData(UserStatsEventData eventData)
        {
            // A stats message only carries the platform user id, so this user starts with an empty
            // nickname and no picture until another Update fills them in.
            ZoomUserId = eventData.ZoomUserId;
            User = new User(eventData.GalsanorUserId, null, null);
            Update(eventData);
        }

        public uint ZoomUserId { get; private set; }

        public MeetingState MeetingState { get; } = new MeetingState();

        public User User
        {
            get => user;
            private set => SetProperty(ref user, value);
        }

        public UserStatsData UserStats
        {
            get => userStats;
            private set => SetProperty(ref userStats, value);
        }

        /// <summary>
        /// Hidden connections get no grid tile.
        /// </summary>
        public bool IsHidden
        {
            get => isHidden;
            set => SetProperty(ref isHidden, value);
        }

        public void Update(ZoomParticipant participant)
        {
            ZoomUserId = participant.ZoomUserId;
            UserNameConverter.TryDecode(participant.UserName, out var userData);
            // The fields are compared one by one so that a new User, and its change notification,
            // appears only when the identity differs; on the first call User is null, so the test
            // is always true.
            if (User?.GalsanorUserId != userData.galsanorUserId || User?.Nickname != userData.nickname || User?.PictureUri != userData.pictureUri)
            {
                User = new User(userData.galsanorUserId, userData.nickname, userData.pictureUri);
            }
            // The Zoom flags are copied on each update; IsActive is not touched here and keeps its
            // value.
            MeetingState.IsMicMuted = participant.IsMicMuted;
            MeetingState.IsVideoOn = participant.IsVideoOn;
            MeetingState.IsPinned = participant.IsPinned;
            MeetingState.IsSpotlighted = participant.IsSpotlighted;
        }

        public void Update(UserStatsEventData eventData)
        {
            UserStats = eventData.UserStats;
        }

        public void Update(User user)
        {
            User = user;
        }
    }
}
