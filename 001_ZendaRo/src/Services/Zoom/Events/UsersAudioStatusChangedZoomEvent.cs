/*
 * Prism pub-sub event carrying several UserAudioStatus values in one publish.
 */
using System.Collections.Generic;
using Prism.Events;

namespace ZendaRo.Services.Zoom.Events
{
    public class UsersAudioStatusChangedZoomEvent : PubSubEvent<IEnumerable<UserAudioStatus>>
    { }
}
