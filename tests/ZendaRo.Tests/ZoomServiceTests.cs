/*
 * Drives the Zoom service against the SDK wrapper singleton, checking return values, the Prism
 * events captured with Record, and sometimes the SDK's log lines on standard error. Most tests
 * call InMeeting to join meeting 123 first. Where Record is called relative to the join decides
 * which events are captured, so join events appear in some tests and not others. Chat-based tests
 * rely on sent messages coming back to the same client as events.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZendaRo.Models;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZendaRo.Services.Zoom;
using ZendaRo.Services.Zoom.Events;
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Tests
{
    public class ZoomServiceTests : ZendaRoTest
    {
        [Theory]
        [InlineData("_ZoomAppKey_", null)]
        [InlineData("", "AUTHRET_KEYORSECRETEMPTY")]
        public void Init_AuthenticatesTheSdkWithTheAppKey(string appKey, string error)
        {
            // Written before the first Get, and restored by Dispose. An empty key still lets Init
            // succeed but makes the callback report AUTHRET_KEYORSECRETEMPTY and leaves IsReady
            // false.
            Settings["ZoomAppKey"] = appKey;
            var zoom = Get<IZoomService>();
            ZoomResult completed = null;

            // Init's own result only says the request was made; the authentication outcome comes
            // through the callback, which has already run when the next line reads it.
            Assert.True(zoom.Init(result => completed = result).IsSuccess);

            Assert.Equal(error, completed.Error);
            Assert.Equal(error == null, zoom.IsReady);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Join_EntersTheMeetingAsHostOrParticipant(bool host)
        {
            // Subscribing before the join captures both status changes that joining produces.
            var statuses = Record<MeetingStatusChangedZoomEvent, MeetingStatus>();

            var zoom = InMeeting(host);

            Assert.Equal("MEETING_STATUS_CONNECTING,MEETING_STATUS_INMEETING", Seq(statuses));
            Assert.True(zoom.GetMeetingNumber(out var number).IsSuccess);
            Assert.Equal(123UL, number);
            var me = zoom.GetMyself();
            Assert.Equal(host, me.IsZoomHost);
            Assert.Equal(ZoomName, me.UserName);
            Assert.Equal(AudioType.AUDIOTYPE_VOIP, me.AudioType);
        }

        [Theory]
        [InlineData(false, "[zoom-sdk] Leave LEAVE_MEETING meeting 123")]
        [InlineData(true, "[zoom-sdk] Leave END_MEETING meeting 123")]
        public void LeaveOrEnd_EndsTheMeetingAndItsServices(bool end, string sdkCall)
        {
            var log = new System.IO.StringWriter();
            var zoom = InMeeting(host: true);
            // Recording starts after the join, so only the leave's status changes are captured,
            // and the swapped-in writer catches the SDK's log line for the leave call.
            var statuses = Record<MeetingStatusChangedZoomEvent, MeetingStatus>();
            System.Console.SetError(log);

            // Leaving and ending show up as LEAVE_MEETING and END_MEETING in the SDK's Leave call
            // for meeting 123.
            Assert.True((end ? zoom.EndSession() : zoom.LeaveSession()).IsSuccess);

            Assert.Contains(sdkCall, log.ToString());
            Assert.Equal("MEETING_STATUS_DISCONNECTING,MEETING_STATUS_ENDED", Seq(statuses));
            // Per-meeting calls such as muting fail once the meeting has ended.
            Assert.True(zoom.SetMyMicrophoneMutedState(true).IsError);
        }

        [Fact]
        public void PinAndUnpin_MarkTheParticipantAndTellTheTiles()
        {
            var pins = Record<UserPinnedVideoZoomEvent, UserPinnedStatus>();
            var zoom = InMeeting(host: false);
            var me = zoom.GetMyself().ZoomUserId;

            zoom.PinUser(me);
            // Read between pin and unpin, since the flag is checked again only through the events
            // afterwards.
            var pinned = zoom.GetMeetingParticipant(me).IsPinned;
            zoom.UnpinUser();

            Assert.True(pinned);
            Assert.Null(zoom.GetPinnedUserId());
            // UnpinUser takes no id, yet the event still names the user who was pinned.
            Assert.Equal(new[] { $"{me} Pinned", $"{me} Unpinned" }, pins.Select(p => $"{p.ZoomUserId} {p.State}"));
        }

        /// <summary>
        /// A participant gets SDKERR_NO_PERMISSION, no spotlight flag and no events, and
        /// UnspotlightUser then makes no SDK call; a host gets both events.
        /// </summary>
        [Theory]
        [InlineData(true, null)]
        [InlineData(false, "SDKERR_NO_PERMISSION")]
        public void Spotlight_IsTheHostsAndEndsWithUnspotlight(bool host, string error)
        {
            var spotlights = Record<UserSpotlightedVideoZoomEvent, UserSpotlightedStatus>();
            var zoom = InMeeting(host);
            var me = zoom.GetMyself().ZoomUserId;
            var log = new System.IO.StringWriter();
            System.Console.SetError(log);

            var result = zoom.SpotlightUser(me);
            var spotlighted = zoom.GetMeetingParticipant(me).IsSpotlighted;
            zoom.UnspotlightUser();

            Assert.Equal(error, result.Error);
            Assert.Equal(host, spotlighted);
            Assert.Null(zoom.GetSpotlightUserId());
            Assert.Equal(host, log.ToString().Contains($"[zoom-sdk] UnSpotlightVideo {me}"));
            Assert.Equal(host ? new[] { $"{me} True", $"{me} False" } : new string[0], spotlights.Select(s => $"{s.ZoomUserId} {s.IsSpotlighted}"));
        }

        [Fact]
        public void VideoContainer_WhoseWindowFailed_UninitializesWithItsFailedElement()
        {
            var zoom = InMeeting(host: false);
            Assert.True(zoom.CreateVideoContainer(out var container).IsSuccess);

            // With a zero window handle Initialize fails; the container then refuses to add
            // elements but still uninitializes successfully.
            Assert.True(container.Initialize(System.IntPtr.Zero).IsError);
            Assert.True(container.AddActiveVideoElement(out _).IsError);
            Assert.True(container.Uninitialize().IsSuccess);
        }

        [Fact]
        public void ChatMessages_BecomeForcePinStatsAndTrainingStateEvents()
        {
            var forcePins = Record<ForcePinZoomEvent, UserPinnedStatus>();
            var stats = Record<GalsanorUserStatsUpdateEvent, UserStatsEventData>();
            var states = Record<GalsanorTrainingStatusChangeEvent, LiveTrainingState>();
            var zoom = InMeeting(host: true);
            var trainer = new User(42, "Trainer", null);

            // These messages and the raw one below come back through the SDK chat to this client
            // and are turned into events.
            zoom.SendForcePin(trainer, 77);
            zoom.SendLiveTrainingState(trainer, LiveTrainingState.Running);
            zoom.SendLiveTrainingState(trainer, LiveTrainingState.Stopped);
            // Raw JSON of type 1 from Galsanor user 43, sent straight through the chat controller
            // to receiver 0 in public chat.
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingChatController().SendChatMsgTo(
                "{\"type\":1,\"uid\":43,\"data\":{\"dur\":60,\"cal\":12,\"upps\":3,\"hr\":120,\"prc\":65,\"zone\":2}}", 0, ChatMessageType.CHAT_MESSAGE_TYPE_PUBLIC);

            Assert.Equal("77 Pinned", forcePins.Select(p => $"{p.ZoomUserId} {p.State}").Single());
            // The Stopped state is reported back as NotRunning.
            Assert.Equal("Running,NotRunning", Seq(states));
            var received = stats.Single();
            // The event carries the uid from the message and this client's own Zoom user id;
            // UserStats renders the data fields as the expected text shows.
            Assert.Equal($"43 {zoom.GetMyself().ZoomUserId} dur 60, cal 12, upps 3, hr 120 (65%, zone 2)", $"{received.GalsanorUserId} {received.ZoomUserId} {received.UserStats}");
        }

        [Fact]
        public void ShareAudio_OnlyInAMeeting_StartsAndStops()
        {
            var shared = Record<AudioSharedZoomEvent, bool>();
            var zoom = Get<IZoomService>();
            zoom.Init(_ => { });
            // Sharing audio before any meeting is joined fails.
            Assert.True(zoom.StartShareAudio().IsError);
            zoom.JoinAsHost(123, ZoomName, "host-id", "token", "zak");

            Assert.True(zoom.StartShareAudio().IsSuccess);
            Assert.True(zoom.IsAudioShared);
            Assert.True(zoom.StopShare().IsSuccess);
            Assert.False(zoom.IsAudioShared);
            // One false is published before sharing starts, then true on start and false on stop.
            Assert.Equal(new[] { false, true, false }, shared);
        }

        [Fact]
        public void Devices_AreListedAndSelected()
        {
            var zoom = Get<IZoomService>();
            zoom.Init(_ => { });

            // The last device of each kind is chosen; the listing afterward marks exactly that one
            // as selected.
            Assert.True(zoom.SelectCamera(zoom.GetSystemCameras().Last()).IsSuccess);
            Assert.True(zoom.SelectMicrophone(zoom.GetSystemMicrophones().Last()).IsSuccess);
            Assert.True(zoom.SelectSpeakers(zoom.GetSystemSpeakers().Last()).IsSuccess);

            IEnumerable<string> Listed(IEnumerable<ZoomSystemDevice> devices) => devices.Select(d => $"{d.DeviceId} {d.IsSelected}");
            Assert.Equal(new[] { "camera-1 False", "camera-2 True" }, Listed(zoom.GetSystemCameras()));
            Assert.Equal(new[] { "mic-1 False", "mic-2 True" }, Listed(zoom.GetSystemMicrophones()));
            Assert.Equal(new[] { "speaker-1 False", "speaker-2 True" }, Listed(zoom.GetSystemSpeakers()));
        }

        [Fact]
        public void MuteAndVideo_ChangeTheOwnStateAndTellTheControls()
        {
            var zoom = InMeeting(host: false);
            // Recording starts after the join, so only the toggles below are captured; each audio
            // event carries a list, here with a single entry.
            var audio = Record<UsersAudioStatusChangedZoomEvent, IEnumerable<UserAudioStatus>>();
            var video = Record<UserVideoStatusChangedZoomEvent, UserVideoStatus>();

            Assert.True(zoom.SetMyMicrophoneMutedState(true).IsSuccess);
            Assert.True(zoom.SetMyCameraMutedState(true).IsSuccess);
            var muted = zoom.GetMyself();
            Assert.True(zoom.SetMyMicrophoneMutedState(false).IsSuccess);
            Assert.True(zoom.SetMyCameraMutedState(false).IsSuccess);
            var unmuted = zoom.GetMyself();

            // IsVideoOn is the inverse of the camera's muted state: muting the camera turns it
            // off.
            Assert.Equal("True False False True", $"{muted.IsMicMuted} {muted.IsVideoOn} {unmuted.IsMicMuted} {unmuted.IsVideoOn}");
            Assert.Equal("Audio_Muted,Audio_UnMuted", Seq(audio.Select(a => a.Single().AudioStatus)));
            Assert.Equal("Video_OFF,Video_ON", Seq(video.Select(v => v.VideoStatus)));
        }
    }
}
