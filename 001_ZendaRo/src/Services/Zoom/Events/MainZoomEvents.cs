/*
 * Declares the Prism pub-sub event types for meeting status, camera, mic and speaker lists, chat
 * status, and users joining, leaving or with active audio. It also declares events for API user
 * stats and training status. Each class only fixes its payload type, e.g. lists of Zoom user ids
 * for join and leave.
 */
using System.Collections.Generic;
using ZOOM_SDK_DOTNET_WRAP;
using Prism.Events;
using ZendaRo.Services.GalsanorApi.DTOs;

namespace ZendaRo.Services.Zoom.Events
{
    public class MeetingStatusChangedZoomEvent : PubSubEvent<MeetingStatus> { }

    public class SystemCamsChangedZoomEvent : PubSubEvent<IEnumerable<ZoomCamera>> { }
    public class SystemMicsChangedZoomEvent : PubSubEvent<IEnumerable<ZoomMicrophone>> { }
    public class SystemSpeakersChangedZoomEvent : PubSubEvent<IEnumerable<ZoomSpeaker>> { }

    public class ChatStatusChangedZoomEvent : PubSubEvent<NormalMeetingChatStatus> { }

    public class UsersJoinZoomEvent : PubSubEvent<IEnumerable<uint>> { }
    public class UsersLeaveZoomEvent : PubSubEvent<IEnumerable<uint>> { }
    public class UsersActiveAudioZoomEvent : PubSubEvent<IEnumerable<uint>> { }

    public class GalsanorUserStatsUpdateEvent : PubSubEvent<UserStatsEventData> { }

    public class GalsanorTrainingStatusChangeEvent : PubSubEvent<LiveTrainingState> { }
}
