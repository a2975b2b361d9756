// Stand-in for the Zoom meeting SDK's .NET wrapper (ZOOM_SDK_DOTNET_WRAP): the enums, parameter
// structs and callback delegates that the callers use. Written from the callers; see README.
namespace ZOOM_SDK_DOTNET_WRAP
{
    /// <summary>
    /// Declares the SDK's enums, parameter structs and callback delegates as bare C# types with no
    /// behaviour, for the callers to compile against; enum members number from zero in order,
    /// except SDKUserType, which starts at 100.
    /// </summary>
    public enum SDKError
    {
        SDKERR_SUCCESS,
        SDKERR_NO_IMPL,
        SDKERR_WRONG_USEAGE,
        SDKERR_INVALID_PARAMETER,
        SDKERR_MODULE_LOAD_FAILED,
        SDKERR_MEMORY_FAILED,
        SDKERR_SERVICE_FAILED,
        SDKERR_UNINITIALIZE,
        SDKERR_UNAUTHENTICATION,
        SDKERR_NORECORDINGINPROCESS,
        SDKERR_TRANSCODER_NOFOUND,
        SDKERR_VIDEO_NOTREADY,
        SDKERR_NO_PERMISSION,
        SDKERR_UNKNOWN,
    }

    public enum AuthResult
    {
        AUTHRET_SUCCESS,
        AUTHRET_KEYORSECRETEMPTY,
        AUTHRET_KEYORSECRETWRONG,
        AUTHRET_ACCOUNTNOTSUPPORT,
        AUTHRET_ACCOUNTNOTENABLESDK,
        AUTHRET_UNKNOWN,
        AUTHRET_SERVICE_BUSY,
        AUTHRET_NONE,
        AUTHRET_OVERTIME,
        AUTHRET_NETWORKISSUE,
    }

    public enum MeetingStatus
    {
        MEETING_STATUS_IDLE,
        MEETING_STATUS_CONNECTING,
        MEETING_STATUS_WAITINGFORHOST,
        MEETING_STATUS_INMEETING,
        MEETING_STATUS_DISCONNECTING,
        MEETING_STATUS_RECONNECTING,
        MEETING_STATUS_FAILED,
        MEETING_STATUS_ENDED,
        MEETING_STATUS_UNKNOW,
        MEETING_STATUS_LOCKED,
        MEETING_STATUS_UNLOCKED,
        MEETING_STATUS_IN_WAITING_ROOM,
        MEETING_STATUS_WEBINAR_PROMOTE,
        MEETING_STATUS_WEBINAR_DEPROMOTE,
        MEETING_STATUS_JOIN_BREAKOUT_ROOM,
        MEETING_STATUS_LEAVE_BREAKOUT_ROOM,
    }

    public enum LeaveMeetingCmd
    {
        LEAVE_MEETING,
        END_MEETING,
    }

    public enum SDKUserType
    {
        SDK_UT_NORMALUSER = 100,
        SDK_UT_WITHOUT_LOGIN,
    }

    public enum CustomizedLanguageType
    {
        CustomizedLanguage_None,
        CustomizedLanguage_FilePath,
    }

    public struct CustomizedLanguageInfo
    {
        public string language_name;
        public string language_info;
        public CustomizedLanguageType langType;
    }

    public struct ConfigurableOptions
    {
        public CustomizedLanguageInfo customized_language;
        public int optionalFeatures;
    }

    public struct InitParam
    {
        public string web_domain;
        public string support_url;
        public string brand_name;
        public ConfigurableOptions config_opts;
    }

    public struct AuthParam
    {
        public string appKey;
        public string appSecret;
    }

    public struct JoinParam4WithoutLogin
    {
        public ulong meetingNumber;
        public string userName;
        public string psw;
        public string customer_key;
        public bool isVideoOff;
        public bool isAudioOff;
    }

    public struct JoinParam
    {
        public SDKUserType userType;
        public JoinParam4WithoutLogin withoutloginJoin;
    }

    public enum ZoomUserType
    {
        ZoomUserType_APIUSER,
    }

    public struct StartParam4WithoutLogin
    {
        public ulong meetingNumber;
        public string userID;
        public string userZAK;
        public string userName;
        public ZoomUserType zoomuserType;
        public string customer_key;
        public bool isVideoOff;
        public bool isAudioOff;
    }

    public struct StartParam
    {
        public SDKUserType userType;
        public StartParam4WithoutLogin withoutloginStart;
    }

    public struct ShowSettingDlgParam
    {
        public bool bShow;
    }

    public enum SDKCustomizedStringType
    {
        SDK_Customized_Title_App,
    }

    // The login service is not stood in: only the types of a login callback's signature.
    public enum LOGINSTATUS { }
    public enum LOGINFAILREASON { }
    /// <summary>
    /// IAccountInfo declares no members here, unlike the SDK's interface, which exposes the
    /// account's details such as its display name.
    /// </summary>
    public interface IAccountInfo { }

    public delegate void onAuthenticationReturn(AuthResult ret);
    public delegate void onMeetingStatusChanged(MeetingStatus status, int iResult);
    public delegate void onInviteBtnClicked();
}
