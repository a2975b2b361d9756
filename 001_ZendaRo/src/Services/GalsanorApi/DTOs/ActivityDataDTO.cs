/*
 * Holds one scheduled class from the user classes request: its trainer, club, start time and, when
 * live, its live id. LiveTrainingsService keeps an item only when IsLive is true and the user is
 * its trainer or a remote participant.
 */
using System;

namespace ZendaRo.Services.GalsanorApi.DTOs
{
    public class ActivityDataDTO
    {
        public int ClassId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Null when the class has no trainer; compared with the user id to pick the Host role.
        /// </summary>
        public int? TrainerId { get; set; }
        public string TrainerName { get; set; }
        public string TrainerPictureUri { get; set; }
        public int ClubId { get; set; }
        public string ClubName { get; set; }
        public string ClubPictureUri { get; set; }
        public DateTimeOffset Begin { get; set; }
        public string Color { get; set; }

        public bool IsLive { get; set; }

        public ClassParticipantMode? ParticipationMode { get; set; }
        public ClassParticipantState? ParticipationState { get; set; }

        public DateTime? LiveCreatedAtUtc { get; set; }
        public ulong? LiveId { get; set; }
    }
}
