/*
 * Holds one participant's training figures, and its ToString formats them on one line.
 */
using System;

namespace ZendaRo.Models
{
    /// <summary>
    /// Training figures a participant sent over the meeting chat.
    /// </summary>
    public class UserStatsData
    {
        public int TrainingDuration { get; set; }
        public int Calories { get; set; }
        public int UPPs { get; set; }
        public int HeartRateBpm { get; set; }
        public int HeartRatePercent { get; set; }
        public int HeartRateZone { get; set; }
        public DateTime TimestampUTC { get; set; }

        /// <summary>
        /// For example, 30, 120, 5, 140, 75 and 3 give "dur 30, cal 120, upps 5, hr 140 (75%, zone
        /// 3)"; TimestampUTC is not included.
        /// </summary>
        public override string ToString() =>
            $"dur {TrainingDuration}, cal {Calories}, upps {UPPs}, hr {HeartRateBpm} ({HeartRatePercent}%, zone {HeartRateZone})";
    }
}
