// Stand-in for the Zoom meeting SDK's .NET wrapper: the audio devices and the audio and video
// options of the setting service. A machine's devices are not read: two microphones and two
// speakers stand for them. It keeps the selections and options that callers set. See README.
using System.Linq;

namespace ZOOM_SDK_DOTNET_WRAP
{
    public interface IMicInfoDotNetWrap
    {
        string GetDeviceId();
        string GetDeviceName();
        bool IsSelectedDevice();
    }

    public interface ISpeakerInfoDotNetWrap
    {
        string GetDeviceId();
        string GetDeviceName();
        bool IsSelectedDevice();
    }

    // Raised when the machine's devices change; the stand-in's devices never do.
    public delegate void onComputerCamDeviceChanged(ICameraInfoDotNetWrap[] pNewCameraList);
    public delegate void onComputerMicDeviceChanged(IMicInfoDotNetWrap[] pNewMicList);
    public delegate void onComputerSpeakerDeviceChanged(ISpeakerInfoDotNetWrap[] pNewSpeakerList);

    internal partial class SettingServiceDotNetWrap
    {
        private readonly DeviceInfo[] mics =
        {
            new DeviceInfo("mic-1", "Stand-in Microphone 1", true),
            new DeviceInfo("mic-2", "Stand-in Microphone 2", false),
        };

        private readonly DeviceInfo[] speakers =
        {
            new DeviceInfo("speaker-1", "Stand-in Speaker 1", true),
            new DeviceInfo("speaker-2", "Stand-in Speaker 2", false),
        };

        /// <summary>
        /// These handlers are kept but nothing in this stub invokes them, so subscribers never hear
        /// of a device being plugged in or removed, as they would from the SDK.
        /// </summary>
        private onComputerCamDeviceChanged camDeviceChanged;
        private onComputerMicDeviceChanged micDeviceChanged;
        private onComputerSpeakerDeviceChanged speakerDeviceChanged;

        internal bool HoldSpaceKeyToSpeak { get; private set; }
        internal bool AutoAdjustMic { get; private set; } = true;
        internal bool MicOriginalInput { get; private set; }
        internal bool AlwaysUse16v9 { get; private set; }
        internal bool VideoMirrorEffect { get; private set; }
        internal bool AlwaysShowNameOnVideo { get; private set; } = true;

        public IMicInfoDotNetWrap[] GetMicList() => mics.ToArray<IMicInfoDotNetWrap>();
        public SDKError SelectMic(string deviceId, string deviceName) => Select(mics, deviceId, "microphone");
        public ISpeakerInfoDotNetWrap[] GetSpeakerList() => speakers.ToArray<ISpeakerInfoDotNetWrap>();
        public SDKError SelectSpeaker(string deviceId, string deviceName) => Select(speakers, deviceId, "speaker");

        public SDKError EnableHoldSpaceKeyToSpeak(bool bEnable) => SetOption(() => HoldSpaceKeyToSpeak = bEnable, "EnableHoldSpaceKeyToSpeak", bEnable);
        public SDKError EnableAutoAdjustMic(bool bEnable) => SetOption(() => AutoAdjustMic = bEnable, "EnableAutoAdjustMic", bEnable);
        public bool IsAutoAdjustMicEnabled() => AutoAdjustMic;
        public SDKError EnableMicOriginalInput(bool bEnable) => SetOption(() => MicOriginalInput = bEnable, "EnableMicOriginalInput", bEnable);
        public bool IsMicOriginalInputEnable() => MicOriginalInput;
        public SDKError EnableAlwaysUse16v9(bool bEnable) => SetOption(() => AlwaysUse16v9 = bEnable, "EnableAlwaysUse16v9", bEnable);
        public SDKError EnableVideoMirrorEffect(bool bEnable) => SetOption(() => VideoMirrorEffect = bEnable, "EnableVideoMirrorEffect", bEnable);
        public SDKError EnableAlwaysShowNameOnVideo(bool bEnable) => SetOption(() => AlwaysShowNameOnVideo = bEnable, "EnableAlwaysShowNameOnVideo", bEnable);

        private static SDKError SetOption(System.Action set, string name, bool value)
        {
            set();
            CZoomSDKeDotNetWrap.Log($"{name} {value}");
            return SDKError.SDKERR_SUCCESS;
        }

        public void Add_CB_onComputerCamDeviceChanged(onComputerCamDeviceChanged cb) => camDeviceChanged += cb;
        public void Remove_CB_onComputerCamDeviceChanged(onComputerCamDeviceChanged cb) => camDeviceChanged -= cb;
        public void Add_CB_onComputerMicDeviceChanged(onComputerMicDeviceChanged cb) => micDeviceChanged += cb;
        public void Remove_CB_onComputerMicDeviceChanged(onComputerMicDeviceChanged cb) => micDeviceChanged -= cb;
        public void Add_CB_onComputerSpeakerDeviceChanged(onComputerSpeakerDeviceChanged cb) => speakerDeviceChanged += cb;
        public void Remove_CB_onComputerSpeakerDeviceChanged(onComputerSpeakerDeviceChanged cb) => speakerDeviceChanged -= cb;
    }
}
