/*
 * JSON payload naming the Zoom user to pin, under the short key pid.
 */
using Newtonsoft.Json;

namespace ZendaRo.Services.Zoom.Messages
{
    class ZoomChatForcePin
    {
        [JsonProperty("pid")]
        public uint PinnedZoomUserId { get; internal set; }
    }
}
