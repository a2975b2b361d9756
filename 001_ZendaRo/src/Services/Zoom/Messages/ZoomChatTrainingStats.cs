/*
 * JSON payload of training stats with short keys, e.g. dur for duration and hr for heart rate.
 * Every value is an integer.
 */
using Newtonsoft.Json;

namespace ZendaRo.Services.Zoom.Messages
{
    class ZoomChatTrainingStats
    {
        [JsonProperty("dur")]
        public int TrainingDuration { get; set; }

        [JsonProperty("cal")]
        public int Calories { get; set; }

        [JsonProperty("upps")]
        public int UPPs { get; set; }

        [JsonProperty("hr")]
        public int HeartRateBpm { get; set; }

        [JsonProperty("prc")]
        public int HeartRatePercent { get; set; }

        [JsonProperty("zone")]
        public int HeartRateZone { get; set; }
    }
}
