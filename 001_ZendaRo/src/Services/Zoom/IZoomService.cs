/*
 * Defines the Zoom SDK layer used by the app. Init returns a result at once and also takes a
 * callback for the completed result, and IsReady reports the state; the app calls CleanUp when it
 * exits. A host joins with the host id, token and access code, as RunningLiveTraining carries
 * them, and a participant joins with the password. The members also cover leaving or ending,
 * sending training state and forced pins, reading participants, muting, device and audio choices,
 * video containers, pin and spotlight, and audio sharing. Most calls return a ZoomResult; the
 * pinned and spotlighted ids are nullable, so null means nobody.
 */
using System;
using System.Collections.Generic;
using ZendaRo.Models;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    public interface IZoomService
    {
        bool IsReady { get; }
        ZoomResult Init(Action<ZoomResult> onInitComplete);
        void CleanUp();

        ZoomResult JoinAsHost(UInt64 meetingId, string userName, string hostId, string hostToken, string hostAccessCode);
        ZoomResult JoinAsParticipant(UInt64 meetingId, string userName, string password);
        ZoomResult LeaveSession();
        ZoomResult EndSession();
        ZoomResult GetMeetingNumber(out ulong meetingNumber);
        MeetingStatus GetMeetingStatus();

        ZoomResult SendLiveTrainingState(User user, LiveTrainingState state);
        ZoomResult SendForcePin(User user, uint pinnedZoomUserId);

        ZoomParticipant GetMyself();
        IEnumerable<uint> GetMeetingParticipantsId();
        IEnumerable<ZoomParticipant> GetMeetingParticipantsInfo();
        ZoomParticipant GetMeetingParticipant(uint zoomUserId);

        bool CanChangeOwnMicrophoneMutedState { get; }
        ZoomResult SetMyMicrophoneMutedState(bool muted);
        ZoomResult SetAllMicrophoneMutedState(bool muted);
        ZoomResult SetMicrophoneMutedState(uint userId, bool muted);
        ZoomResult SetMuteOnEntry(bool enabled);
        ZoomResult SetMyCameraMutedState(bool muted);

        IEnumerable<ZoomMicrophone> GetSystemMicrophones();
        ZoomResult SelectMicrophone(ZoomMicrophone microphone);
        IEnumerable<ZoomSpeaker> GetSystemSpeakers();
        ZoomResult SelectSpeakers(ZoomSpeaker spk);
        IEnumerable<ZoomCamera> GetSystemCameras();
        ZoomResult SelectCamera(ZoomCamera camera);
        ZoomResult SetMicAGC(bool enabled);
        ZoomResult SetOriginalMicAudio(bool enabled);
        bool GetMicAGC();
        bool GetOriginalMicAudio();

        ZoomResult CreateVideoContainer(out IZoomVideoContainer videoContainer);

        ZoomResult PinUser(uint userId);
        ZoomResult UnpinUser();
        uint? GetPinnedUserId();
        ZoomResult SpotlightUser(uint userId);
        ZoomResult UnspotlightUser();
        uint? GetSpotlightUserId();

        bool IsAudioShared { get; }
        ZoomResult StartShareAudio();
        ZoomResult StopShare();
    }
}
