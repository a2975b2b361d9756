/*
 * Prism pub-sub event carrying a UserVideoStatus when a user's video status changes.
 */
using ZOOM_SDK_DOTNET_WRAP;

using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class UserVideoStatusChangedZoomEvent : PubSubEvent<UserVideoStatus>
    { }
}
