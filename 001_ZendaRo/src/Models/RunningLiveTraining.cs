/*
 * Extends a list entry with the join record for its live session. The base fields are copied from
 * the entry, then the live id, credentials and status are taken from the record.
 */
using System;
using ZendaRo.Services.GalsanorApi.DTOs;

namespace ZendaRo.Models
{
    /// <summary>
    /// A training with a live session: the list entry plus the data to start or join its meeting.
    /// </summary>
    public class RunningLiveTraining : LiveTraining
    {
        public RunningLiveTraining(LiveJoinDataDTO joinData, LiveTraining liveTraining) : base(liveTraining)
        {
            // This non-null LiveId hides the base's nullable one, so both are set; code that holds
            // a LiveTraining reference reads the base property and still sees the id.
            base.LiveId = LiveId = joinData.LiveId;
            LivePassword = joinData.LivePassword;
            LiveHostId = joinData.LiveHostId;
            LiveHostToken = joinData.LiveHostToken;
            LiveAccessCode = joinData.LiveAccessCode;
            LiveTrainingStatus = joinData.LiveTrainingStatus;
            TrainingStartedAtUtc = joinData.TrainingStartedAtUtc;
        }

        public new ulong LiveId { get; }
        public string LivePassword { get; }
        public string LiveHostId { get; }
        public string LiveHostToken { get; }
        public string LiveAccessCode { get; }
        public LiveTrainingState LiveTrainingStatus { get; set; }
        public DateTime TrainingStartedAtUtc { get; set; }
    }
}
