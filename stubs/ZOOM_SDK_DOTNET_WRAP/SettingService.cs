// Stand-in for the Zoom meeting SDK's .NET wrapper: the setting service and the devices it lists.
// A machine's devices are not read: two cameras stand for them. It keeps the selected devices and
// the options that callers set. See README.
using System;
using System.IO;
using System.Linq;

namespace ZOOM_SDK_DOTNET_WRAP
{
    public interface ISettingServiceDotNetWrap
    {
        IAudioSettingContextDotNetWrap GetAudioSettings();
        IGeneralSettingContextDotNetWrap GetGeneralSettings();
        IVideoSettingContextDotNetWrap GetVideoSettings();
        IRecordingSettingContextDotNetWrap GetRecordingSettings();
        SDKError ShowSettingDlg(ref ValueType param);
    }

    public interface IRecordingSettingContextDotNetWrap
    {
        string GetRecordingPath();
        SDKError SetRecordingPath(string szPath);
    }

    public interface IAudioSettingContextDotNetWrap
    {
        SDKError EnableAutoJoinAudio(bool bEnable);
        IMicInfoDotNetWrap[] GetMicList();
        SDKError SelectMic(string deviceId, string deviceName);
        ISpeakerInfoDotNetWrap[] GetSpeakerList();
        SDKError SelectSpeaker(string deviceId, string deviceName);
        SDKError EnableHoldSpaceKeyToSpeak(bool bEnable);
        SDKError EnableAutoAdjustMic(bool bEnable);
        bool IsAutoAdjustMicEnabled();
        SDKError EnableMicOriginalInput(bool bEnable);
        bool IsMicOriginalInputEnable();
        void Add_CB_onComputerMicDeviceChanged(onComputerMicDeviceChanged cb);
        void Remove_CB_onComputerMicDeviceChanged(onComputerMicDeviceChanged cb);
        void Add_CB_onComputerSpeakerDeviceChanged(onComputerSpeakerDeviceChanged cb);
        void Remove_CB_onComputerSpeakerDeviceChanged(onComputerSpeakerDeviceChanged cb);
    }

    public interface IGeneralSettingContextDotNetWrap
    {
        SDKError EnableAutoFullScreenVideoWhenJoinMeeting(bool bEnable);
    }

    public interface IVideoSettingContextDotNetWrap
    {
        ICameraInfoDotNetWrap[] GetCameraList();
        SDKError SelectCamera(string deviceId);
        SDKError EnableAlwaysUse16v9(bool bEnable);
        SDKError EnableVideoMirrorEffect(bool bEnable);
        SDKError EnableAlwaysShowNameOnVideo(bool bEnable);
        void Add_CB_onComputerCamDeviceChanged(onComputerCamDeviceChanged cb);
        void Remove_CB_onComputerCamDeviceChanged(onComputerCamDeviceChanged cb);
    }

    public interface ICameraInfoDotNetWrap
    {
        string GetDeviceId();
        string GetDeviceName();
        bool IsSelectedDevice();
    }

    internal class DeviceInfo : ICameraInfoDotNetWrap, IMicInfoDotNetWrap, ISpeakerInfoDotNetWrap
    {
        private readonly string id;
        private readonly string name;
        internal bool Selected;

        internal DeviceInfo(string id, string name, bool selected)
        {
            this.id = id;
            this.name = name;
            Selected = selected;
        }

        public string GetDeviceId() => id;
        public string GetDeviceName() => name;
        public bool IsSelectedDevice() => Selected;
    }

    internal partial class SettingServiceDotNetWrap : ISettingServiceDotNetWrap, IAudioSettingContextDotNetWrap, IGeneralSettingContextDotNetWrap, IVideoSettingContextDotNetWrap, IRecordingSettingContextDotNetWrap
    {
        private readonly DeviceInfo[] cameras =
        {
            new DeviceInfo("camera-1", "Stand-in Camera 1", true),
            new DeviceInfo("camera-2", "Stand-in Camera 2", false),
        };

        internal bool AutoJoinAudio { get; private set; }
        internal bool AutoFullScreenVideo { get; private set; }

        public IAudioSettingContextDotNetWrap GetAudioSettings() => this;
        public IGeneralSettingContextDotNetWrap GetGeneralSettings() => this;
        public IVideoSettingContextDotNetWrap GetVideoSettings() => this;
        public IRecordingSettingContextDotNetWrap GetRecordingSettings() => this;

        private string recordingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Zoom");
        internal bool SettingDlgShown { get; private set; }

        public string GetRecordingPath() => recordingPath;

        public SDKError SetRecordingPath(string szPath)
        {
            if (string.IsNullOrEmpty(szPath))
                return SDKError.SDKERR_INVALID_PARAMETER;
            recordingPath = szPath;
            CZoomSDKeDotNetWrap.Log($"SetRecordingPath {szPath}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError ShowSettingDlg(ref ValueType param)
        {
            if (!(param is ShowSettingDlgParam dlgParam))
                return SDKError.SDKERR_INVALID_PARAMETER;
            // Only the flag is kept and no dialog opens. The SDK shows or hides its settings
            // window.
            SettingDlgShown = dlgParam.bShow;
            CZoomSDKeDotNetWrap.Log($"ShowSettingDlg {dlgParam.bShow}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError EnableAutoJoinAudio(bool bEnable) => SetOption(() => AutoJoinAudio = bEnable, "EnableAutoJoinAudio", bEnable);

        public SDKError EnableAutoFullScreenVideoWhenJoinMeeting(bool bEnable) =>
            SetOption(() => AutoFullScreenVideo = bEnable, "EnableAutoFullScreenVideoWhenJoinMeeting", bEnable);

        public ICameraInfoDotNetWrap[] GetCameraList() => cameras.ToArray<ICameraInfoDotNetWrap>();

        public SDKError SelectCamera(string deviceId) => Select(cameras, deviceId, "camera");

        internal static SDKError Select(DeviceInfo[] devices, string deviceId, string kind)
        {
            if (devices.All(d => d.GetDeviceId() != deviceId))
                return SDKError.SDKERR_INVALID_PARAMETER;
            // Only the selection flags move; the camera in use does not change. The SDK switches
            // the video capture device.
            foreach (var device in devices)
                device.Selected = device.GetDeviceId() == deviceId;
            CZoomSDKeDotNetWrap.Log($"Select {kind} {deviceId}");
            return SDKError.SDKERR_SUCCESS;
        }
    }
}
