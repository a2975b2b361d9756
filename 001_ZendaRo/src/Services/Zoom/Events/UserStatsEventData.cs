/*
 * Event payload pairing Zoom and API user ids with user stats.
 */
using ZendaRo.Models;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserStatsEventData : GalsanorUserZoomEvent
    {
        public UserStatsData UserStats { get; set; }
    }
}
