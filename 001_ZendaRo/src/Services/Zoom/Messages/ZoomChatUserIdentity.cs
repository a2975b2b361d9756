/*
 * JSON payload carrying a user's picture URI under the key picuri.
 */
using Newtonsoft.Json;

namespace ZendaRo.Services.Zoom.Messages
{
    public class ZoomChatUserIdentity
    {
        [JsonProperty("picuri")]
        public string PictureUri { get; set; }
    }
}
