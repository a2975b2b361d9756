// Stand-in for the Zoom meeting SDK's .NET wrapper: the meeting service and its controllers. Join or Start
// with a meeting number gives CONNECTING then INMEETING; Leave gives DISCONNECTING then ENDED.
// See README.
namespace ZOOM_SDK_DOTNET_WRAP
{
    public interface IMeetingServiceDotNetWrap
    {
        SDKError Join(JoinParam joinParam);
        SDKError Start(StartParam startParam);
        SDKError Leave(LeaveMeetingCmd leaveCmd);
        MeetingStatus GetMeetingStatus();
        IMeetingUIControllerDotNetWrap GetUIController();
        IMeetingShareControllerDotNetWrap GetMeetingShareController();
        IMeetingConfigurationDotNetWrap GetMeetingConfiguration();
        IMeetingInfoDotNetWrap GetMeetingInfo();
        void Add_CB_onMeetingStatusChanged(onMeetingStatusChanged cb);
        void Remove_CB_onMeetingStatusChanged(onMeetingStatusChanged cb);
        IMeetingParticipantsControllerDotNetWrap GetMeetingParticipantsController();
        IMeetingChatControllerDotNetWrap GetMeetingChatController();
        IMeetingAudioControllerDotNetWrap GetMeetingAudioController();
        IMeetingVideoControllerDotNetWrap GetMeetingVideoController();
    }

    public interface IMeetingUIControllerDotNetWrap
    {
        SDKError SwitchToVideoWall();
        // Raised by the meeting UI when its invite button or custom live-stream menu is clicked.
        void Add_CB_onInviteBtnClicked(onInviteBtnClicked cb);
        void Add_CB_onCustomLiveStreamMenuClicked(onCustomLiveStreamMenuClicked cb);
    }

    public interface IMeetingInfoDotNetWrap
    {
        ulong GetMeetingNumber();
        string GetMeetingTopic();
        string GetMeetingPassword();
        string GetJoinMeetingUrl();
    }

    public interface IMeetingShareControllerDotNetWrap
    {
        SDKError ShowSharingAppSelectWnd();
        SDKError StartSharePureComputerAudio();
        SDKError StopShare();
    }

    internal class MeetingServiceDotNetWrap : IMeetingServiceDotNetWrap, IMeetingUIControllerDotNetWrap, IMeetingShareControllerDotNetWrap, IMeetingInfoDotNetWrap
    {
        private readonly CZoomSDKeDotNetWrap sdk;
        private onMeetingStatusChanged meetingStatusChanged;
        private onInviteBtnClicked inviteBtnClicked;
        private onCustomLiveStreamMenuClicked customLiveStreamMenuClicked;
        private readonly MeetingConfigurationDotNetWrap configuration = new MeetingConfigurationDotNetWrap();
        private string password = "";
        private MeetingStatus status = MeetingStatus.MEETING_STATUS_IDLE;

        internal ulong MeetingNumber { get; private set; }
        internal readonly MeetingControllersDotNetWrap Controllers = new MeetingControllersDotNetWrap();
        internal bool ComputerAudioShared { get; private set; }

        internal MeetingServiceDotNetWrap(CZoomSDKeDotNetWrap sdk) => this.sdk = sdk;

        public void Add_CB_onMeetingStatusChanged(onMeetingStatusChanged cb) => meetingStatusChanged += cb;
        public void Remove_CB_onMeetingStatusChanged(onMeetingStatusChanged cb) => meetingStatusChanged -= cb;

        public IMeetingParticipantsControllerDotNetWrap GetMeetingParticipantsController() => Controllers;
        public IMeetingChatControllerDotNetWrap GetMeetingChatController() => Controllers;
        public IMeetingAudioControllerDotNetWrap GetMeetingAudioController() => Controllers;
        public IMeetingVideoControllerDotNetWrap GetMeetingVideoController() => Controllers;

        public MeetingStatus GetMeetingStatus() => status;

        public IMeetingUIControllerDotNetWrap GetUIController() => this;
        public IMeetingShareControllerDotNetWrap GetMeetingShareController() => this;
        public IMeetingConfigurationDotNetWrap GetMeetingConfiguration() => configuration;
        public IMeetingInfoDotNetWrap GetMeetingInfo() => this;

        public void Add_CB_onInviteBtnClicked(onInviteBtnClicked cb) => inviteBtnClicked += cb;
        public void Add_CB_onCustomLiveStreamMenuClicked(onCustomLiveStreamMenuClicked cb) => customLiveStreamMenuClicked += cb;

        public ulong GetMeetingNumber() => MeetingNumber;
        // The stand-in has no meeting server that keeps a topic.
        public string GetMeetingTopic() => "";
        public string GetMeetingPassword() => password;
        public string GetJoinMeetingUrl() => $"{sdk.WebDomain}/j/{MeetingNumber}" + (password == "" ? "" : "?pwd=" + System.Uri.EscapeDataString(password));

        private bool InMeeting => status == MeetingStatus.MEETING_STATUS_CONNECTING || status == MeetingStatus.MEETING_STATUS_INMEETING;

        public SDKError Join(JoinParam joinParam)
        {
            var join = joinParam.withoutloginJoin;
            return Enter("Join", join.meetingNumber, join.userName, false, join.isVideoOff, join.isAudioOff, join.psw);
        }

        // The own user starts the meeting as its host.
        public SDKError Start(StartParam startParam)
        {
            var start = startParam.withoutloginStart;
            return Enter("Start", start.meetingNumber, start.userName, true, start.isVideoOff, start.isAudioOff);
        }

        private SDKError Enter(string call, ulong meetingNumber, string userName, bool host, bool videoOff, bool audioOff, string psw = null)
        {
            if (!sdk.Authenticated)
                return SDKError.SDKERR_UNAUTHENTICATION;
            if (meetingNumber == 0 || InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            MeetingNumber = meetingNumber;
            password = psw ?? "";
            CZoomSDKeDotNetWrap.Log($"{call} meeting {meetingNumber}");
            // Both status changes and the own user's join happen inside this one call, with no
            // server round trip. The SDK reports them later through the status callback.
            SetStatus(MeetingStatus.MEETING_STATUS_CONNECTING);
            Controllers.Enter(userName, host, videoOff, audioOff, sdk.AutoJoinAudio);
            SetStatus(MeetingStatus.MEETING_STATUS_INMEETING);
            Controllers.Joined();
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError Leave(LeaveMeetingCmd leaveCmd)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            CZoomSDKeDotNetWrap.Log($"Leave {leaveCmd} meeting {MeetingNumber}");
            SetStatus(MeetingStatus.MEETING_STATUS_DISCONNECTING);
            SetStatus(MeetingStatus.MEETING_STATUS_ENDED);
            Controllers.Left();
            ComputerAudioShared = false;
            return SDKError.SDKERR_SUCCESS;
        }

        private void SetStatus(MeetingStatus newStatus)
        {
            status = newStatus;
            CZoomSDKeDotNetWrap.Log($"meeting status {newStatus}");
            CZoomSDKeDotNetWrap.Raise(() => meetingStatusChanged?.Invoke(newStatus, 0));
        }

        public SDKError SwitchToVideoWall()
        {
            // Only logs and reports the state. The SDK switches its meeting window to the video
            // wall.
            CZoomSDKeDotNetWrap.Log("SwitchToVideoWall");
            return InMeeting ? SDKError.SDKERR_SUCCESS : SDKError.SDKERR_WRONG_USEAGE;
        }

        public SDKError ShowSharingAppSelectWnd()
        {
            // Only logs and reports the state. The SDK opens a window for choosing what to share.
            CZoomSDKeDotNetWrap.Log("ShowSharingAppSelectWnd");
            return InMeeting ? SDKError.SDKERR_SUCCESS : SDKError.SDKERR_WRONG_USEAGE;
        }

        public SDKError StartSharePureComputerAudio() => ShareComputerAudio(true, "StartSharePureComputerAudio");
        public SDKError StopShare() => ShareComputerAudio(false, "StopShare");

        private SDKError ShareComputerAudio(bool shared, string call)
        {
            if (status != MeetingStatus.MEETING_STATUS_INMEETING)
                return SDKError.SDKERR_WRONG_USEAGE;
            // Only the flag changes and no sound is captured or shared. The SDK starts or stops
            // sharing computer audio.
            ComputerAudioShared = shared;
            CZoomSDKeDotNetWrap.Log(call);
            return SDKError.SDKERR_SUCCESS;
        }
    }
}
