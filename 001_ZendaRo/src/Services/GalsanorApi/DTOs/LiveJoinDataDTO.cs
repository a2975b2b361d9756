/*
 * Carries the data returned when a live training is started or its join data is fetched;
 * RunningLiveTraining is built from it.
 */
using System;

namespace ZendaRo.Services.GalsanorApi.DTOs
{
    public class LiveJoinDataDTO
    {
        public UInt64 LiveId { get; set; }
        public string LivePassword { get; set; }
        public string LiveEncryptedPassword { get; set; }
        public string LiveHostId { get; set; }
        public string LiveHostToken { get; set; }
        public string LiveAccessCode { get; set; }
        public LiveTrainingState LiveTrainingStatus { get; set; }

        /// <summary>
        /// Unlike the other properties, this one can be set only within this assembly.
        /// </summary>
        public DateTime TrainingStartedAtUtc { get; internal set; }
    }
}
