/*
 * Envelope for chat-channel JSON messages, holding a message type, the sender's API user id, and
 * the message data kept as an untyped JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZendaRo.Services.Zoom.Messages
{
    public class ZoomChatMessage
    {
        [JsonProperty("type")]
        public MsgTypes MessageType { get; set; }

        [JsonProperty("uid")]
        public int GalsanorUserId { get; set; }

        [JsonProperty("data")]
        public JObject Data { get; set; }
    }
}
