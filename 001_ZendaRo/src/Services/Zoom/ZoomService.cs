/*
 * Wraps the Zoom SDK .NET wrapper behind IZoomService. Init initializes the SDK, fetches the
 * global services and subscribes their callbacks, then starts authentication; the outcome arrives
 * later in OnAuthenticationReturn, which applies global settings and hands the result to the
 * caller's callback. Meeting-scoped controllers (participants, chat, audio, video, share) are
 * fetched when the meeting status reaches CONNECTING and dropped at DISCONNECTING, so public
 * methods that use them null-check them or use null-conditional access. SDK callbacks are turned
 * into plain lists or status objects and published through the Prism event aggregator, while pin
 * and spotlight state is kept locally. Public chat carries JSON ZoomChatMessage objects as a
 * signalling channel between app instances, and nested classes manage a custom-UI video container
 * with its active-speaker and per-user render elements.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using NLog;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Newtonsoft.Json;
using ZendaRo.Models;
using ZendaRo.Properties;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZendaRo.Services.Zoom.Events;
using ZendaRo.Services.Zoom.Messages;
using ZendaRo.Util;
using ZOOM_SDK_DOTNET_WRAP;
using Settings = ZendaRo.Properties.Settings;
using Rect = ZendaRo.Util.Rect;

namespace ZendaRo.Services.Zoom {
    #region global and meeting services initialization

    /// <summary>
    /// One instance holds both the SDK lifecycle flags and every wrapper object, so its methods
    /// must be used in lifecycle order: Init, then join or start, then meeting calls while in a
    /// meeting, then CleanUp.
    /// </summary>
    public class ZoomService : IZoomService {
        private readonly IEventAggregator eventAggregator;

        private readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly Settings settings = Settings.Default;

        /// <summary>
        /// Process-wide wrapper singleton; every service object below is obtained from it in
        /// InitGlobalServices.
        /// </summary>
        private readonly CZoomSDKeDotNetWrap sdk;

        public ZoomService(IEventAggregator eventAggregator) {
            this.eventAggregator = eventAggregator;
            sdk = CZoomSDKeDotNetWrap.Instance;
        }

        #region Init & Cleanup service

        /// <summary>
        /// True only after Initialize succeeded and OnAuthenticationReturn reported success.
        /// sdkAuthenticated is set in the callback, not in Init, so right after Init returns
        /// success this can still be false until authentication completes.
        /// </summary>
        public bool IsReady => sdkInitialized && sdkAuthenticated;

        /// <summary>
        /// Runs two stages, each skipped when already done, so a second call after a failed
        /// authentication retries only the auth stage. A success result means SDKAuth accepted the
        /// request; the real authentication outcome is delivered later through onInitComplete. When
        /// both stages are already done it returns success at once and the callback is not invoked.
        /// </summary>
        public ZoomResult Init(Action<ZoomResult> onInitComplete) {
            // Init Zoom SDK
            if (!sdkInitialized) {
                var initParam = new InitParam {
                    web_domain = "https://zoom.us",
                    config_opts = new ConfigurableOptions {
                        optionalFeatures = 32
                    }
                };
                // On failure the method returns immediately with the SDK error, leaving
                // sdkInitialized false so the next Init call tries Initialize again.
                SDKError res = sdk.Initialize(initParam);
                if (IsZoomSuccess(res)) {
                    // Must run before the auth stage because authService, used below, and the
                    // OnAuthenticationReturn subscription are set up there.
                    InitGlobalServices();
                    sdkInitialized = true;
                } else {
                    return new ZoomResult(res);
                }
            }

            // Auth Zoom SDK
            if (!sdkAuthenticated) {
                // Stored before SDKAuth so the authentication callback can find it. If SDKAuth is
                // rejected right away, the callback stays stored but is not called by this path;
                // the caller only gets the returned error.
                this.onInitComplete = onInitComplete;
                // Key and secret are read from the application settings each time authentication
                // is attempted.
                var authParam = new AuthParam {
                    appKey = settings.ZoomAppKey,
                    appSecret = settings.ZoomAppSecret
                };
                // Only starts authentication; its result comes back through
                // OnAuthenticationReturn, which sets sdkAuthenticated.
                SDKError authRes = authService.SDKAuth(authParam);
                if (!IsZoomSuccess(authRes)) {
                    return new ZoomResult(authRes);
                }
            }

            return ZoomResult.SuccessResult;
        }

        /// <summary>
        /// Callback handlers are removed and global service references dropped before sdk.CleanUp,
        /// so no SDK callback is routed into this instance afterwards. Both flags are reset so a
        /// later Init runs both stages again.
        /// </summary>
        public void CleanUp() {
            logger.Debug("CleanUp");
            if (sdkInitialized) {
                UninitGlobalServices();
                onInitComplete = null;
            }

            sdk.CleanUp();
            sdkAuthenticated = false;
            sdkInitialized = false;
        }

        /// <summary>
        /// Starts the meeting as its host without an SDK login, as an API user identified by hostId
        /// with hostAccessCode passed as the ZAK.
        /// </summary>
        public ZoomResult JoinAsHost(UInt64 meetingId, string userName, string hostId, string hostToken, string hostAccessCode) {
            // meetingService is null before Init has initialized the SDK and after CleanUp; the
            // condition is reported to App Center and the call fails without touching the SDK.
            if (meetingService == null) {
                TaskUtil.GenerateAppCenterError("meetingService is null");
                return ZoomResult.ServiceFailedResult;
            }
            var startParams = new StartParam {
                userType = SDKUserType.SDK_UT_WITHOUT_LOGIN,
                withoutloginStart = new StartParam4WithoutLogin {
                    meetingNumber = meetingId,
                    userID = hostId,
                    userZAK = hostAccessCode,
                    userName = userName,
                    zoomuserType = ZoomUserType.ZoomUserType_APIUSER
                }
            };
            // The result only says whether the start request was accepted; meeting progress
            // arrives later through OnMeetingStatusChanged, where the meeting controllers are set
            // up on CONNECTING.
            ZoomResult res = new ZoomResult(meetingService.Start(startParams));
            // Errors log at Error, successes at Info, with the meeting id, user name and host id.
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Info, "Join as host {meetingId}, {userName}, {hostId}: {res}", meetingId, userName, hostId, res);
            return res;
        }

        /// <summary>
        /// Joins an existing meeting without an SDK login, using the meeting password; as with
        /// JoinAsHost, the rest of the join is driven by meeting status callbacks.
        /// </summary>
        public ZoomResult JoinAsParticipant(UInt64 meetingId, string userName, string password) {
            if (meetingService == null) {
                TaskUtil.GenerateAppCenterError("meetingService is null");
                return ZoomResult.ServiceFailedResult;
            }
            var joinParams = new JoinParam {
                userType = SDKUserType.SDK_UT_WITHOUT_LOGIN,
                withoutloginJoin = new JoinParam4WithoutLogin {
                    meetingNumber = meetingId,
                    psw = password,
                    userName = userName
                }
            };
            ZoomResult res = new ZoomResult(meetingService.Join(joinParams));
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Info, "Join as participant {meetingId}, {userName}: {res}", meetingId, userName, res);
            return res;
        }

        /// <summary>
        /// LEAVE_MEETING removes only this client; EndSession below uses END_MEETING through the
        /// same Leave call.
        /// </summary>
        public ZoomResult LeaveSession() {
            if (meetingService == null) {
                TaskUtil.GenerateAppCenterError("meetingService is null");
                return ZoomResult.ServiceFailedResult;
            }
            ZoomResult res = new ZoomResult(meetingService.Leave(LeaveMeetingCmd.LEAVE_MEETING));
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Info, "Leave session: {res}", res);
            return res;
        }

        public ZoomResult EndSession() {
            if (meetingService == null) {
                TaskUtil.GenerateAppCenterError("meetingService is null");
                return ZoomResult.ServiceFailedResult;
            }
            ZoomResult res = new ZoomResult(meetingService.Leave(LeaveMeetingCmd.END_MEETING));
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Info, "End session: {res}", res);
            return res;
        }

        /// <summary>
        /// Any null along the chain (no meeting service, no meeting info) yields 0, and 0 is
        /// treated as failure, so a zero out value always comes with ServiceFailedResult. The value
        /// is unsigned, so the check only matches 0.
        /// </summary>
        public ZoomResult GetMeetingNumber(out ulong meetingNumber) {
            meetingNumber = meetingService?.GetMeetingInfo()?.GetMeetingNumber() ?? 0;
            if (meetingNumber <= 0) {
                return ZoomResult.ServiceFailedResult;
            }
            return ZoomResult.SuccessResult;
        }

        /// <summary>
        /// Returns MEETING_STATUS_FAILED when meetingService is missing, so callers cannot tell an
        /// uninitialized SDK from a failed meeting by this value alone.
        /// </summary>
        public MeetingStatus GetMeetingStatus() {
            return meetingService?.GetMeetingStatus() ?? MeetingStatus.MEETING_STATUS_FAILED;
        }

        /// <summary>
        /// Scans the full participant list each call; null when not in a meeting, when the
        /// participants controller is gone, or when no entry is flagged as this client.
        /// </summary>
        public ZoomParticipant GetMyself() {
            return GetMeetingParticipantsInfo().FirstOrDefault(info => info.IsMyself);
        }

        #endregion

        #region Chat service

        /// <summary>
        /// Broadcasts a JSON ZoomChatMessage as public chat. Any state other than Running is sent
        /// as TrainingStop. Receivers decode it in OnChatMsgNotifcation and publish Running or
        /// NotRunning accordingly.
        /// </summary>
        public ZoomResult SendLiveTrainingState(User user, LiveTrainingState state) {
            if (chatController == null) {
                TaskUtil.GenerateAppCenterError("chatController is null");
                return ZoomResult.ServiceFailedResult;
            }
            // The chat text is the serialized message object itself, so any other client sending
            // plain text chat reaches the deserializer in OnChatMsgNotifcation.
            return new ZoomResult(chatController.SendChatMsgTo(JsonConvert.SerializeObject(new ZoomChatMessage {
                    MessageType = state == LiveTrainingState.Running? MsgTypes.TrainingStart : MsgTypes.TrainingStop,
                    GalsanorUserId = user.GalsanorUserId
                }),
                0, // to everyone
                ChatMessageType.CHAT_MESSAGE_TYPE_PUBLIC));
        }

        /// <summary>
        /// Asks every other client to pin pinnedZoomUserId. Data carries a JObject built from
        /// ZoomChatForcePin, which receivers convert back with ToObject and publish as
        /// ForcePinZoomEvent rather than pinning directly.
        /// </summary>
        public ZoomResult SendForcePin(User user, uint pinnedZoomUserId) {
            if (chatController == null) {
                TaskUtil.GenerateAppCenterError("chatController is null");
                return ZoomResult.ServiceFailedResult;
            }
            return new ZoomResult(chatController.SendChatMsgTo(JsonConvert.SerializeObject(new ZoomChatMessage {
                    MessageType = MsgTypes.ForcePin,
                    GalsanorUserId = user.GalsanorUserId,
                    Data = Newtonsoft.Json.Linq.JObject.FromObject(new ZoomChatForcePin {
                        PinnedZoomUserId = pinnedZoomUserId
                    })
                }),
                0, // to everyone
                ChatMessageType.CHAT_MESSAGE_TYPE_PUBLIC));

        }

        #endregion

        #region Participants service

        /// <summary>
        /// A missing controller or list yields an empty list; zero ids are dropped. The Where is
        /// deferred, so filtering happens when the caller enumerates.
        /// </summary>
        public IEnumerable<uint> GetMeetingParticipantsId() {
            return participantsController?.GetParticipantsList()?.Where(uid => uid != 0) ?? new List<uint>();
        }

        /// <summary>
        /// Pin and spotlight flags come from this service's own fields, not from the SDK. A null
        /// pinnedUserId matches nobody, because comparing a uint with a null uint? is false; with
        /// pinnedUserId 5 only the participant with id 5 gets the pinned flag.
        /// </summary>
        public IEnumerable<ZoomParticipant> GetMeetingParticipantsInfo() {
            // A participant who left after the id list was read has no user info any more.
            return GetMeetingParticipantsId().Select(uid => participantsController.GetUserByUserID(uid))
                .Where(info => info != null)
                .Select(info => new ZoomParticipant(info, info.GetUserID() == pinnedUserId, info.GetUserID() == spotlightedUserId));
        }

        /// <summary>
        /// Same mapping as above for one id; returns null when the controller is missing or the SDK
        /// has no user with that id.
        /// </summary>
        public ZoomParticipant GetMeetingParticipant(uint zoomUserId) {
            var info = participantsController?.GetUserByUserID(zoomUserId);
            if (info != null) {
                return new ZoomParticipant(info, info.GetUserID() == pinnedUserId, info.GetUserID() == spotlightedUserId);
            }
            return null;
        }

        #endregion

        #region Audio service

        /// <summary>
        /// False when there is no audio controller, which is the case outside a meeting.
        /// </summary>
        public bool CanChangeOwnMicrophoneMutedState => audioController?.CanUnMuteBySelf() ?? false;

        /// <summary>
        /// Resolves this client's Zoom user id through GetMyself; fails when this client is not
        /// found in the participant list.
        /// </summary>
        public ZoomResult SetMyMicrophoneMutedState(bool muted) {
            var me = GetMyself();
            if (me != null) {
                return SetMicrophoneMutedState(me.ZoomUserId, muted);
            }
            return ZoomResult.ServiceFailedResult;
        }

        /// <summary>
        /// User id 0 addresses every participant in the SDK's audio mute and unmute calls, the same
        /// all-users convention used for chat recipients above.
        /// </summary>
        public ZoomResult SetAllMicrophoneMutedState(bool muted) {
            return SetMicrophoneMutedState(0, muted);
        }

        /// <summary>
        /// Muting and unmuting use different SDK calls; successes are logged at Debug and failures
        /// at Error together with the user id.
        /// </summary>
        public ZoomResult SetMicrophoneMutedState(uint userId, bool muted) {
            if (audioController == null) {
                TaskUtil.GenerateAppCenterError("audioController is null");
                return ZoomResult.ServiceFailedResult;
            }
            var res = new ZoomResult(muted
                ? audioController.MuteAudio(userId, true)
                : audioController.UnMuteAudio(userId));
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Debug, "SetMicrophoneMutedState: {userId}, {muted}, {res}", userId, muted, res);
            return res;
        }

        #endregion

        #region Audio device settings service

        /// <summary>
        /// Maps each SDK microphone to a ZoomMicrophone; a missing settings context or list yields
        /// an empty list.
        /// </summary>
        public IEnumerable<ZoomMicrophone> GetSystemMicrophones() {
            return audioSettings?.GetMicList()?.Select(micInfo => new ZoomMicrophone(micInfo)) ?? new List<ZoomMicrophone>();
        }

        /// <summary>
        /// Selects by both device id and name taken from the passed object, which is dereferenced
        /// directly, so it must not be null.
        /// </summary>
        public ZoomResult SelectMicrophone(ZoomMicrophone microphone) {
            if (audioSettings == null) {
                TaskUtil.GenerateAppCenterError("audioSettings is null");
                return ZoomResult.ServiceFailedResult;
            }
            return new ZoomResult(audioSettings.SelectMic(microphone.DeviceId, microphone.Name));
        }

        /// <summary>
        /// Same mapping as microphones, for output devices.
        /// </summary>
        public IEnumerable<ZoomSpeaker> GetSystemSpeakers() {
            return audioSettings?.GetSpeakerList()?.Select(spkInfo => new ZoomSpeaker(spkInfo)) ?? new List<ZoomSpeaker>();
        }

        /// <summary>
        /// Selects by device id and name, like SelectMicrophone; spk must not be null.
        /// </summary>
        public ZoomResult SelectSpeakers(ZoomSpeaker spk) {
            if (audioSettings == null) {
                TaskUtil.GenerateAppCenterError("audioSettings is null");
                return ZoomResult.ServiceFailedResult;
            }
            return new ZoomResult(audioSettings.SelectSpeaker(spk.DeviceId, spk.Name));
        }

        #endregion

        #region Video service

        /// <summary>
        /// Affects only this client's own camera; the meeting video controller exists only while in
        /// a meeting.
        /// </summary>
        public ZoomResult SetMyCameraMutedState(bool muted) {
            if (videoController == null) {
                TaskUtil.GenerateAppCenterError("videoController is null");
                return ZoomResult.ServiceFailedResult;
            }
            return new ZoomResult(muted
                ? videoController.MuteVideo()
                : videoController.UnmuteVideo());
        }

        #endregion

        #region Video device setting service

        /// <summary>
        /// Maps each SDK camera to a ZoomCamera; a missing settings context or list yields an empty
        /// list.
        /// </summary>
        public IEnumerable<ZoomCamera> GetSystemCameras() {
            return videoSettings?.GetCameraList()?.Select(camInfo => new ZoomCamera(camInfo)) ?? new List<ZoomCamera>();
        }

        public ZoomResult SelectCamera(ZoomCamera camera) {
            if (videoSettings == null) {
                TaskUtil.GenerateAppCenterError("videoSettings is null");
                return ZoomResult.ServiceFailedResult;
            }
            // A null camera passes a null device id to the SDK rather than failing here.
            return new ZoomResult(videoSettings.SelectCamera(camera?.DeviceId));
        }

        /// <summary>
        /// The container is only a local wrapper; no SDK resource exists until its Initialize is
        /// called with a window handle, which goes through InitializeVideoContainer.
        /// </summary>
        public ZoomResult CreateVideoContainer(out IZoomVideoContainer videoContainer) {
            videoContainer = null;
            ZoomResult res;
            var newContainer = new ZoomVideoContainer(this);
            if (newContainer != null) {
                videoContainer = newContainer;
                res = ZoomResult.SuccessResult;
            } else {
                res = ZoomResult.ServiceFailedResult;
            }
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Debug, "Create video container: {res}", res);
            return res;
        }

        /// <summary>
        /// Creates an SDK video container as a child of hParentWnd at pos (for example Left 0, Top
        /// 0, Right 640, Bottom 360) and shows it. customizedUI must already be set, which requires
        /// InitGlobalServices to have run.
        /// </summary>
        public ZoomResult InitializeVideoContainer(IntPtr hParentWnd, Rect pos, out ICustomizedVideoContainerDotNetWrap videoContainerInternal) {
            videoContainerInternal = null;
            ZoomResult res;
            var internalContainer = customizedUI.CreateVideoContainer(hParentWnd, new RECT {
                Left = pos.Left,
                Top = pos.Top,
                Right = pos.Right,
                Bottom = pos.Bottom
            });
            if (internalContainer != null) {
                SDKError showRes = internalContainer.Show();
                if (IsZoomSuccess(showRes)) {
                    videoContainerInternal = internalContainer;
                    res = ZoomResult.SuccessResult;
                } else {
                    // When Show fails the just-created container is destroyed, so the caller is
                    // left with neither a handle nor a hidden SDK container, and gets the Show
                    // error.
                    customizedUI.DestroyVideoContainer(internalContainer);
                    res = new ZoomResult(showRes);
                }
            } else {
                res = ZoomResult.ServiceFailedResult;
            }
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Debug, "Initialize video container: {res}", res);
            return res;
        }

        /// <summary>
        /// Result of the SDK destroy call is wrapped and logged; the container reference is cleared
        /// by the caller only on success.
        /// </summary>
        public ZoomResult DestroyVideoContainer(ICustomizedVideoContainerDotNetWrap videoContainerInternal) {
            ZoomResult res = new ZoomResult(customizedUI.DestroyVideoContainer(videoContainerInternal));
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Debug, "Destroy video container: {res}", res);
            return res;
        }

        /// <summary>
        /// Used by ZoomVideoContainer.AddActiveVideoElement; the element gets the event aggregator
        /// so it can publish active-speaker changes.
        /// </summary>
        private ZoomResult CreateActiveVideoElement(out ZoomActiveVideoElement activeVideoElement) {
            activeVideoElement = null;
            ZoomResult res;
            var newVideoElement = new ZoomActiveVideoElement(eventAggregator);
            if (newVideoElement != null) {
                activeVideoElement = newVideoElement;
                res = ZoomResult.SuccessResult;
            } else {
                res = ZoomResult.ServiceFailedResult;
            }
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Debug, "Create ACTIVE video element: {res}", res);
            return res;
        }

        /// <summary>
        /// Used by ZoomVideoContainer.AddUserVideoElement; user elements publish nothing and need
        /// no dependencies.
        /// </summary>
        private ZoomResult CreateUserVideoElement(out ZoomUserVideoElement userVideoElement) {
            userVideoElement = null;
            ZoomResult res;
            var newVideoElement = new ZoomUserVideoElement();
            if (newVideoElement != null) {
                userVideoElement = newVideoElement;
                res = ZoomResult.SuccessResult;
            } else {
                res = ZoomResult.ServiceFailedResult;
            }
            logger.Log(res.IsError? LogLevel.Error : LogLevel.Debug, "Create USER video element: {res}", res);
            return res;
        }

        /// <summary>
        /// Asks the SDK container to destroy all of its elements at once;
        /// ZoomVideoContainer.RemoveAllVideoElements does not call this and instead uninitializes
        /// each element with skipInternal set.
        /// </summary>
        public ZoomResult DestroyAllVideoElements(ICustomizedVideoContainerDotNetWrap videoContainerInternal) {
            return new ZoomResult(videoContainerInternal.DestroyAllVideoElement());
        }

        #endregion
        #region Global services private methods

        /// <summary>
        /// Returns the full path of the directory holding this assembly.
        /// </summary>
        private string GetSdkWrapperPath() {
            return new DirectoryInfo(Path.GetDirectoryName(GetType().Assembly.Location)).FullName;
        }

        /// <summary>
        /// Global service references, set together by InitGlobalServices and cleared together by
        /// UninitGlobalServices.
        /// </summary>
        private IMeetingServiceDotNetWrap meetingService;
        private IAuthServiceDotNetWrap authService;
        private ISettingServiceDotNetWrap settingsService;
        private IAudioSettingContextDotNetWrap audioSettings;
        private IVideoSettingContextDotNetWrap videoSettings;

        /// <summary>
        /// customizedUI is global like the fields above; the controllers after it are
        /// meeting-scoped and set by InitMeetingServices.
        /// </summary>
        private ICustomizedUIMgrDotNetWrap customizedUI;
        private IMeetingParticipantsControllerDotNetWrap participantsController;
        private IMeetingChatControllerDotNetWrap chatController;
        private IMeetingVideoControllerDotNetWrap videoController;
        private IMeetingAudioControllerDotNetWrap audioController;
        private IMeetingShareControllerDotNetWrap shareController;

        /// <summary>
        /// sdkInitialized and sdkAuthenticated drive Init's two stages; the other two flags guard
        /// the global and meeting subscribe and unsubscribe passes against running twice.
        /// </summary>
        private bool sdkInitialized;
        private bool sdkAuthenticated;
        private bool globalServicesInitialized;
        private bool meetingServicesInitialized;

        /// <summary>
        /// Set by Init during the auth stage, invoked by OnAuthenticationReturn for each
        /// authentication result, success or not, and cleared by CleanUp.
        /// </summary>
        private Action<ZoomResult> onInitComplete;

        /// <summary>
        /// pinnedUserId is purely local and never sent to the SDK; spotlightedUserId follows SDK
        /// spotlight calls that succeeded. Both are cleared in UninitMeetingServices and when the
        /// user they name leaves.
        /// </summary>
        private uint? pinnedUserId;
        private uint? spotlightedUserId;

        /// <summary>
        /// Standard Win32 mouse message codes, matched in
        /// ZoomVideoContainer.OnWindowMsgNotification.
        /// </summary>
        private const int WM_LBUTTONDOWN = 513;
        private const int WM_LBUTTONUP = 514;
        private const int WM_LBUTTONDBLCLK = 515;
        private const int WM_RBUTTONUP = 517;

        /// <summary>
        /// settingsService must be fetched before the audio and video settings contexts. Returns
        /// ServiceFailedResult when already initialized so the callbacks are never subscribed
        /// twice.
        /// </summary>
        private ZoomResult InitGlobalServices() {
            if (!globalServicesInitialized) {
                authService = sdk.GetAuthServiceWrap();
                customizedUI = sdk.GetCustomizedUIMgrWrap();
                meetingService = sdk.GetMeetingServiceWrap();
                settingsService = sdk.GetSettingServiceWrap();

                // device settings
                audioSettings = settingsService.GetAudioSettings();
                videoSettings = settingsService.GetVideoSettings();

                // subscribe to callback events
                authService.Add_CB_onAuthenticationReturn(OnAuthenticationReturn);

                meetingService.Add_CB_onMeetingStatusChanged(OnMeetingStatusChanged);

                videoSettings.Add_CB_onComputerCamDeviceChanged(OnCamDeviceChanged);
                audioSettings.Add_CB_onComputerMicDeviceChanged(OnMicDeviceChanged);
                audioSettings.Add_CB_onComputerSpeakerDeviceChanged(OnSpeakerDeviceChanged);

                globalServicesInitialized = true;
                return ZoomResult.SuccessResult;
            }
            return ZoomResult.ServiceFailedResult;
        }

        /// <summary>
        /// Handlers are removed while the service references are still set, and only then are the
        /// references cleared; returns failure when nothing was initialized.
        /// </summary>
        private ZoomResult UninitGlobalServices() {
            if (globalServicesInitialized) {
                authService.Remove_CB_onAuthenticationReturn(OnAuthenticationReturn);

                meetingService.Remove_CB_onMeetingStatusChanged(OnMeetingStatusChanged);

                videoSettings.Remove_CB_onComputerCamDeviceChanged(OnCamDeviceChanged);
                audioSettings.Remove_CB_onComputerMicDeviceChanged(OnMicDeviceChanged);
                audioSettings.Remove_CB_onComputerSpeakerDeviceChanged(OnSpeakerDeviceChanged);

                // reset services
                authService = null;
                customizedUI = null;
                meetingService = null;
                settingsService = null;

                // reset device setting
                audioSettings = null;
                videoSettings = null;

                globalServicesInitialized = false;
                return ZoomResult.SuccessResult;
            }
            return ZoomResult.ServiceFailedResult;
        }

        /// <summary>
        /// Runs after each successful authentication. Each setting is applied on its own: a failure
        /// is logged and the remaining settings are still attempted, and nothing is reported to the
        /// caller.
        /// </summary>
        private void ApplyGlobalConfiguration() {
            var resAlwaysUse16v9 = videoSettings.EnableAlwaysUse16v9(true);
            if (!IsZoomSuccess(resAlwaysUse16v9)) {
                logger.Error("EnableAlwaysUse16v9: {res}", resAlwaysUse16v9);
            }

            var resVideoMirrorEffect = videoSettings.EnableVideoMirrorEffect(true);
            if (!IsZoomSuccess(resVideoMirrorEffect)) {
                logger.Error("EnableVideoMirrorEffect: {res}", resVideoMirrorEffect);
            }

            var resShowNamesOnVideo = videoSettings.EnableAlwaysShowNameOnVideo(false);
            if (!IsZoomSuccess(resShowNamesOnVideo)) {
                logger.Error("EnableAlwaysShowNameOnVideo: {res}", resShowNamesOnVideo);
            }

            var resAutoJoinAudio = audioSettings.EnableAutoJoinAudio(true);
            if (!IsZoomSuccess(resAutoJoinAudio)) {
                logger.Error("EnableAutoJoinAudio: {res}", resAutoJoinAudio);
            }

            var resHoldSpaceToTalk = audioSettings.EnableHoldSpaceKeyToSpeak(false);
            if (!IsZoomSuccess(resHoldSpaceToTalk)) {
                logger.Error("EnableHoldSpaceKeyToSpeak: {res}", resHoldSpaceToTalk);
            }
        }

        #endregion
        #region Global services callbacks

        /// <summary>
        /// sdkAuthenticated is set and global configuration applied before the stored callback
        /// runs, so the callback already sees IsReady true on success. The callback also runs on
        /// failure and is not cleared, so later authentication results reach it too.
        /// </summary>
        private void OnAuthenticationReturn(AuthResult ret) {
            var res = new ZoomResult(ret);
            if (res.IsSuccess) {
                sdkAuthenticated = true;

                ApplyGlobalConfiguration();
            }
            onInitComplete?.Invoke(res);
            logger.Log(
                res.IsError ? LogLevel.Error : LogLevel.Debug,
                "SDK Authentication: {res}",
                res);
        }

        /// <summary>
        /// Every status is published to subscribers; only CONNECTING, INMEETING, RECONNECTING and
        /// DISCONNECTING trigger local work, all other statuses only publish.
        /// </summary>
        private void OnMeetingStatusChanged(MeetingStatus status, int iResult) {
            logger.Debug("OnMeetingStatusChanged: {status}, {iResult}", status, iResult);
            eventAggregator.GetEvent<MeetingStatusChangedZoomEvent>().Publish(status);
            switch (status) {
                case MeetingStatus.MEETING_STATUS_CONNECTING: {
                    // when conferencecap is initialized (switched to MEETING_STATUS_CONNECTING state),
                    // we can discover cameras and mics, and configure them
                    InitMeetingServices();
                    // Needs audioController, so it must follow InitMeetingServices.
                    ApplyMeetingConfiguration();
                    break;
                }

                case MeetingStatus.MEETING_STATUS_INMEETING:
                case MeetingStatus.MEETING_STATUS_RECONNECTING: {
                    // voip could be already joined automatigically if the
                    // auto join audio is configured on user's profile.
                    // Joining might fail next, it's OK to CHECK and JOIN ONLY
                    JoinVoip();
                    break;
                }

                case MeetingStatus.MEETING_STATUS_DISCONNECTING: {
                    // After this, meeting-scoped calls return ServiceFailedResult until the next
                    // CONNECTING status.
                    UninitMeetingServices();
                    break;
                }
            }
        }

        /// <summary>
        /// Joins computer audio unless this client is already listed with VOIP audio; when this
        /// client is not found in the participant list yet, it still tries to join.
        /// </summary>
        private ZoomResult JoinVoip() {
            if (audioController == null) {
                TaskUtil.GenerateAppCenterError("audioController is null");
                return ZoomResult.ServiceFailedResult;
            }
            ZoomResult res;
            ZoomParticipant me = GetMyself();
            if (me == null || me.AudioType != AudioType.AUDIOTYPE_VOIP) {
                res = new ZoomResult(audioController.JoinVoip());
            } else {
                res = ZoomResult.SuccessResult;
                logger.Info("Join voip: ALREADY VOIP");
            }
            logger.Log(res.IsError ? LogLevel.Error : LogLevel.Debug, "Join voip: {res}", res);
            return res;
        }

        /// <summary>
        /// The array is walked by its own bounds through GetValue; a null array publishes an empty
        /// list, so subscribers still learn that no camera is present.
        /// </summary>
        private void OnCamDeviceChanged(ICameraInfoDotNetWrap[] newCameras) {
            var cams = new List<ZoomCamera>();
            if (newCameras != null) {
                for (int i = newCameras.GetLowerBound(0); i <= newCameras.GetUpperBound(0); i++) {
                    cams.Add(new ZoomCamera((ICameraInfoDotNetWrap)newCameras.GetValue(i)));
                }
            }
            logger.Info("Cameras Changed: {cameras}", string.Join(",", cams));
            eventAggregator.GetEvent<SystemCamsChangedZoomEvent>().Publish(cams);
        }

        /// <summary>
        /// Same conversion as cameras, for microphones; null publishes an empty list.
        /// </summary>
        private void OnMicDeviceChanged(IMicInfoDotNetWrap[] newMics) {
            var mics = new List<ZoomMicrophone>();
            if (newMics != null) {
                for (int i = newMics.GetLowerBound(0); i <= newMics.GetUpperBound(0); i++) {
                    mics.Add(new ZoomMicrophone((IMicInfoDotNetWrap)newMics.GetValue(i)));
                }
            }
            logger.Info("Microphones Changed: {microphones}", string.Join(",", mics));
            eventAggregator.GetEvent<SystemMicsChangedZoomEvent>().Publish(mics);
        }

        /// <summary>
        /// Same conversion as cameras, for speakers; null publishes an empty list.
        /// </summary>
        private void OnSpeakerDeviceChanged(ISpeakerInfoDotNetWrap[] newSpeaker) {
            var spks = new List<ZoomSpeaker>();
            if (newSpeaker != null) {
                for (int i = newSpeaker.GetLowerBound(0); i <= newSpeaker.GetUpperBound(0); i++) {
                    spks.Add(new ZoomSpeaker((ISpeakerInfoDotNetWrap)newSpeaker.GetValue(i)));
                }
            }
            logger.Info("Speakers Changed: {speakers}", string.Join(",", spks));
            eventAggregator.GetEvent<SystemSpeakersChangedZoomEvent>().Publish(spks);
        }

        #endregion
        #region Meeting services private methods

        /// <summary>
        /// Requires meetingService from the global stage and runs only once per meeting; a second
        /// CONNECTING without a DISCONNECTING in between returns failure without subscribing again.
        /// Resetting IsAudioShared publishes AudioSharedZoomEvent with false.
        /// </summary>
        private ZoomResult InitMeetingServices() {
            if (globalServicesInitialized && !meetingServicesInitialized) {
                participantsController = meetingService.GetMeetingParticipantsController();
                chatController = meetingService.GetMeetingChatController();
                audioController = meetingService.GetMeetingAudioController();
                videoController = meetingService.GetMeetingVideoController();
                shareController = meetingService.GetMeetingShareController();

                // subscribe to callback events
                participantsController.Add_CB_onUserJoin(OnUsersJoin);
                participantsController.Add_CB_onUserLeft(OnUsersLeave);
                participantsController.Add_CB_onLowOrRaiseHandStatusChanged(OnLowOrRaiseHandStatusChanged);
                participantsController.Add_CB_onHostChangeNotification(OnHostChangeNotification);

                chatController.Add_CB_onChatMsgNotifcation(OnChatMsgNotifcation);

                videoController.Add_CB_onUserVideoStatusChange(OnUserVideoStatusChanged);

                audioController.Add_CB_onUserAudioStatusChange(OnUserAudioStatusChanged);
                audioController.Add_CB_onUserActiveAudioChange(OnUserActiveAudioChange);

                meetingServicesInitialized = true;
                IsAudioShared = false;
                return ZoomResult.SuccessResult;
            }
            return ZoomResult.ServiceFailedResult;
        }

        /// <summary>
        /// Unsubscribes before dropping the controllers. Pin and spotlight are reset directly,
        /// without the unpin or unspotlight events, while the IsAudioShared reset does publish
        /// false.
        /// </summary>
        private ZoomResult UninitMeetingServices() {
            if (meetingServicesInitialized) {
                // unsubscribe from callback events
                participantsController.Remove_CB_onUserJoin(OnUsersJoin);
                participantsController.Remove_CB_onUserLeft(OnUsersLeave);
                participantsController.Remove_CB_onLowOrRaiseHandStatusChanged(OnLowOrRaiseHandStatusChanged);
                participantsController.Remove_CB_onHostChangeNotification(OnHostChangeNotification);

                chatController.Remove_CB_onChatMsgNotifcation(OnChatMsgNotifcation);

                videoController.Remove_CB_onUserVideoStatusChange(OnUserVideoStatusChanged);

                audioController.Remove_CB_onUserAudioStatusChange(OnUserAudioStatusChanged);
                audioController.Remove_CB_onUserActiveAudioChange(OnUserActiveAudioChange);

                // reset services
                participantsController = null;
                chatController = null;
                audioController = null;
                videoController = null;
                shareController = null;

                pinnedUserId = null;
                spotlightedUserId = null;
                IsAudioShared = false;

                meetingServicesInitialized = false;

                return ZoomResult.SuccessResult;
            }
            return ZoomResult.ServiceFailedResult;
        }

        #endregion

        #region Video services

        /// <summary>
        /// Pinning is local only: no SDK call is made. An event is published only when the id
        /// changes; pinning the current user again just logs. With 7 pinned, PinUser(9) stores 9
        /// and publishes Pinned for 9, with no Unpinned event for 7.
        /// </summary>
        public ZoomResult PinUser(uint userId) {
            ZoomResult res = ZoomResult.SuccessResult;
            if (pinnedUserId != userId && res.IsSuccess) {
                pinnedUserId = userId;
                eventAggregator.GetEvent<UserPinnedVideoZoomEvent>().Publish(new UserPinnedStatus(userId, UserPinnedState.Pinned));
            }
            logger.Log(
                res.IsError ? LogLevel.Error : LogLevel.Debug,
                "Pin user {userId}: {res}",
                userId, res);
            return res;
        }

        /// <summary>
        /// Public unpin always publishes Unpinned; the disconnected variant is reserved for
        /// OnUsersLeave.
        /// </summary>
        public ZoomResult UnpinUser() {
            return UnpinUserInternal(false);
        }
        /// <summary>
        /// With disconnected true the event carries PinnedDisconnecting instead of Unpinned, so
        /// subscribers can tell a user leaving from a manual unpin. When nothing is pinned, no
        /// event is published and success is returned.
        /// </summary>
        private ZoomResult UnpinUserInternal(bool disconnected) {
            ZoomResult res = ZoomResult.SuccessResult;
            uint? previousUserId = pinnedUserId;
            if (previousUserId != null) {
                if (res.IsSuccess) {
                    pinnedUserId = null;
                }
                eventAggregator.GetEvent<UserPinnedVideoZoomEvent>().Publish(new UserPinnedStatus((uint)previousUserId, disconnected? UserPinnedState.PinnedDisconnecting : UserPinnedState.Unpinned));
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Unpin user {userId}: {res}",
                    previousUserId, res);
            }
            return res;
        }

        public uint? GetPinnedUserId() {
            return pinnedUserId;
        }

        /// <summary>
        /// Calls the SDK only when the id differs from the current spotlight; the field and the
        /// event change only after the SDK succeeds. No event is published for a previously
        /// spotlighted user.
        /// </summary>
        public ZoomResult SpotlightUser(uint userId) {
            if (videoController == null) {
                TaskUtil.GenerateAppCenterError("videoController is null");
                return ZoomResult.ServiceFailedResult;
            }
            ZoomResult res = ZoomResult.SuccessResult;
            if (spotlightedUserId != userId) {
                res = new ZoomResult(videoController.SpotlightVideo(userId));
                if (res.IsSuccess) {
                    spotlightedUserId = userId;
                    eventAggregator.GetEvent<UserSpotlightedVideoZoomEvent>().Publish(new UserSpotlightedStatus(userId, true));
                }
            }
            logger.Log(
                res.IsError ? LogLevel.Error : LogLevel.Debug,
                "Spotlight user {userId}: {res}",
                userId, res);
            return res;
        }

        public ZoomResult UnspotlightUser() {
            return UnspotlightUserInternal(false);
        }
        /// <summary>
        /// With disconnected true the SDK call is skipped because the user has already left, but
        /// videoController must still be present. The false status event is published whatever the
        /// SDK result, while the field is cleared only on success.
        /// </summary>
        private ZoomResult UnspotlightUserInternal(bool disconnected) {
            if (videoController == null) {
                TaskUtil.GenerateAppCenterError("videoController is null");
                return ZoomResult.ServiceFailedResult;
            }
            ZoomResult res = ZoomResult.SuccessResult;
            uint? previousUserId = spotlightedUserId;
            if (previousUserId != null) {
                if (!disconnected) {
                    res = new ZoomResult(videoController.UnSpotlightVideo((uint)previousUserId));
                }
                if (res.IsSuccess) {
                    spotlightedUserId = null;
                }

                eventAggregator.GetEvent<UserSpotlightedVideoZoomEvent>().Publish(new UserSpotlightedStatus((uint)previousUserId, false));
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Unspotlight user {userId}: {res}",
                    previousUserId, res);
            }
            return res;
        }

        public uint? GetSpotlightUserId() {
            return spotlightedUserId;
        }

        #endregion

        #region AUDIO SHARE services

        /// <summary>
        /// The setter publishes AudioSharedZoomEvent on every assignment, even when the value does
        /// not change.
        /// </summary>
        private bool isAudioShared = false;
        public bool IsAudioShared {
            get {
                return isAudioShared;
            }
            private set {
                isAudioShared = value;
                eventAggregator.GetEvent<AudioSharedZoomEvent>().Publish(isAudioShared);
            }
        }

        /// <summary>
        /// Shares computer audio only, without a screen; IsAudioShared becomes the success of the
        /// call.
        /// </summary>
        public ZoomResult StartShareAudio() {
            if (shareController == null) {
                TaskUtil.GenerateAppCenterError("shareController is null");
                return ZoomResult.ServiceFailedResult;
            }
            var res = new ZoomResult(shareController.StartSharePureComputerAudio());
            IsAudioShared = res.IsSuccess;
            logger.Log(
                res.IsError ? LogLevel.Error : LogLevel.Debug,
                "Share audio: {res}",
                res);
            return res;
        }

        /// <summary>
        /// On success IsAudioShared becomes false; on failure it is set to true.
        /// </summary>
        public ZoomResult StopShare() {
            if (shareController == null) {
                TaskUtil.GenerateAppCenterError("shareController is null");
                return ZoomResult.ServiceFailedResult;
            }
            var res = new ZoomResult(shareController.StopShare());
            IsAudioShared = !res.IsSuccess;
            logger.Log(
                res.IsError ? LogLevel.Error : LogLevel.Debug,
                "Stop share: {res}",
                res);
            return res;
        }

        #endregion

        /// <summary>
        /// Turns off the entry and exit chime; skipped when there is no audio controller, with
        /// errors only logged.
        /// </summary>
        private void ApplyMeetingConfiguration() {
            if (audioController != null) {
                // disable play chime when enter or exit
                var resPlayChimeWhenEnterExit = new ZoomResult(audioController.EnablePlayChimeWhenEnterOrExit(false));
                if (resPlayChimeWhenEnterExit.IsError) {
                    logger.Error("EnablePlayChimeWhenEnterOrExit: {res}", resPlayChimeWhenEnterExit);
                }
            }
        }

        #region Meeting services callbacks

        /// <summary>
        /// Each element is cast to uint, so the SDK must deliver boxed uints. A null array
        /// publishes an empty list, unlike join and leave, which publish nothing.
        /// </summary>
        private void OnUserActiveAudioChange(Array userIds) {
            var users = new List<uint>();
            if (userIds != null) {
                for(int i = userIds.GetLowerBound(0); i <= userIds.GetUpperBound(0); i++) {
                    users.Add((uint)userIds.GetValue(i));
                }
            }
            logger.Debug("Changes {audioChanges}", string.Join(", ", users));
            eventAggregator.GetEvent<UsersActiveAudioZoomEvent>().Publish(users);
        }

        /// <summary>
        /// Null or empty input publishes no event.
        /// </summary>
        private void OnUsersJoin(Array userIds) {
            if (userIds == null || userIds.Length == 0) {
                return;
            }
            var users = new List<uint>();
            for(int i = userIds.GetLowerBound(0); i <= userIds.GetUpperBound(0); i++) {
                users.Add((uint)userIds.GetValue(i));
            }
            logger.Debug("OnUsersJoin: {userJoins}", string.Join(", ", users));
            eventAggregator.GetEvent<UsersJoinZoomEvent>().Publish(users);
        }

        /// <summary>
        /// Pin and spotlight are cleared before the leave event is published. With 12 pinned and
        /// ids [12, 30], PinnedDisconnecting for 12 is published first, then UsersLeaveZoomEvent
        /// with [12, 30].
        /// </summary>
        private void OnUsersLeave(Array userIds) {
            if (userIds == null || userIds.Length == 0) {
                return;
            }
            var users = new List<uint>();
            for(int i = userIds.GetLowerBound(0); i <= userIds.GetUpperBound(0); i++) {
                uint userId = (uint)userIds.GetValue(i);
                if (pinnedUserId == userId) {
                    UnpinUserInternal(true);
                }
                if (spotlightedUserId == userId) {
                    UnspotlightUserInternal(true);
                }
                users.Add(userId);
            }       
            logger.Debug("OnUsersLeave: {userJoins}", string.Join(", ", users));
            eventAggregator.GetEvent<UsersLeaveZoomEvent>().Publish(users);
        }

        /// <summary>
        /// bLow is forwarded as-is together with the user id.
        /// </summary>
        private void OnLowOrRaiseHandStatusChanged(bool bLow, uint userId) {
            eventAggregator.GetEvent<HandZoomEvent>().Publish(new UserHandStatus(userId, bLow));
        }

        /// <summary>
        /// When this client becomes host it sets chat privilege to everyone, which lets all
        /// participants send the public JSON chat messages used for signalling.
        /// </summary>
        private void OnHostChangeNotification(uint userId) {
            logger.Debug("OnHostChangeNotification: {userId}", userId);
            eventAggregator.GetEvent<HostChangedZoomEvent>().Publish(userId);
            var me = GetMyself();
            if (me?.ZoomUserId == userId) {
                SDKError res = chatController.SetParticipantsChatPriviledge(ChatPriviledge.FT_CHAT_PRIVILEDGE_EVERYONE);
                logger.Debug("SetParticipantsChatPriviledge: {result}", res);
            }
        }

        /// <summary>
        /// Every chat message is expected to be a JSON ZoomChatMessage. Parse errors and exceptions
        /// while handling one are caught and logged with the raw content, and a null result is
        /// ignored. UserIdentity messages are accepted and dropped.
        /// </summary>
        private void OnChatMsgNotifcation(IChatMsgInfoDotNetWrap chatMsg) {
            string content = chatMsg.GetContent();
            uint senderUserId = chatMsg.GetSenderUserId();
            try {
                ZoomChatMessage message = JsonConvert.DeserializeObject<ZoomChatMessage>(content);
                if (message != null) {
                    switch(message.MessageType) {
                    case MsgTypes.UserIdentity:
                        break;
                    case MsgTypes.ForcePin:
                        // A missing Data property makes this throw inside the try, so the message
                        // ends up in the catch below.
                        ZoomChatForcePin forcePin = message.Data.ToObject<ZoomChatForcePin>();
                        var pinStatus = new UserPinnedStatus(forcePin.PinnedZoomUserId, UserPinnedState.Pinned);
                        logger.Trace("Force pin from {senderUserId}, {galsanorUserId}: {pinnedUserId}", senderUserId, message.GalsanorUserId, forcePin.PinnedZoomUserId);
                        // force pin of orignal speaker
                        eventAggregator.GetEvent<ForcePinZoomEvent>().Publish(pinStatus);
                        break;
                    case MsgTypes.TrainingStats:
                        // Stats are timestamped with the receiver's UTC clock at arrival, not with
                        // a time sent by the sender.
                        var stats = message.Data.ToObject<ZoomChatTrainingStats>();
                        var statsData = new UserStatsEventData {
                            ZoomUserId = senderUserId,
                            GalsanorUserId = message.GalsanorUserId,
                            UserStats = new UserStatsData {
                                TrainingDuration = stats.TrainingDuration,
                                Calories = stats.Calories,
                                HeartRateBpm = stats.HeartRateBpm,
                                UPPs = stats.UPPs,
                                HeartRatePercent = stats.HeartRatePercent,
                                HeartRateZone = stats.HeartRateZone,
                                TimestampUTC = DateTime.UtcNow
                            }
                        };
                        logger.Trace("Stats from {senderUserId}, {galsanorUserId}: {identity}", senderUserId, message.GalsanorUserId, statsData.UserStats);
                        eventAggregator.GetEvent<GalsanorUserStatsUpdateEvent>().Publish(statsData);
                        break;
                    case MsgTypes.TrainingStart:
                        logger.Info("Start training from {senderUserId}, {galsanorUserId}", senderUserId, message.GalsanorUserId);
                        eventAggregator.GetEvent<GalsanorTrainingStatusChangeEvent>().Publish(LiveTrainingState.Running);
                        break;
                    case MsgTypes.TrainingStop:
                        logger.Info("Stop training from {senderUserId}, {galsanorUserId}", senderUserId, message.GalsanorUserId);
                        eventAggregator.GetEvent<GalsanorTrainingStatusChangeEvent>().Publish(LiveTrainingState.NotRunning);
                        break;
                    default:
                        // Unrecognized message types are logged with sender and content and
                        // otherwise ignored.
                        logger.Error("Unknown chat message from zUserId: {senderUserId} content:{content}", senderUserId, content);
                        break;
                    }
                }
            } catch (Exception ex) {
                logger.Error(ex, "Chat message deserialization error from {senderUserId} content:{content}", senderUserId, content);
            }
        }

        /// <summary>
        /// Forwards the SDK's user id and video status unchanged as a UserVideoStatus.
        /// </summary>
        private void OnUserVideoStatusChanged(uint userId, VideoStatus status) {
            logger.Debug("OnUserVideoStatusChanged: {userId}, {status}", userId, status);
            eventAggregator.GetEvent<UserVideoStatusChangedZoomEvent>().Publish(new UserVideoStatus(userId, status));
        }

        /// <summary>
        /// Null or empty input publishes no event; each wrapper entry is converted to a
        /// UserAudioStatus and the whole batch is published in one event.
        /// </summary>
        private void OnUserAudioStatusChanged(IUserAudioStatusDotNetWrap[] lstAudioStatusChange) {
            if (lstAudioStatusChange == null || lstAudioStatusChange.GetLength(0) == 0) {
                return;
            }
            var statuses = new List<UserAudioStatus>();
            for (int i = lstAudioStatusChange.GetLowerBound(0); i <= lstAudioStatusChange.GetUpperBound(0); i++) {
                var status = new UserAudioStatus((IUserAudioStatusDotNetWrap)lstAudioStatusChange.GetValue(i));
                statuses.Add(status);
            }
            logger.Debug("OnUserAudioStatusChanged: {statusList}", string.Join(", ", statuses.Select(sl => $"{sl.ZoomUserId}:{sl.AudioStatus}")));
            eventAggregator.GetEvent<UsersAudioStatusChangedZoomEvent>().Publish(statuses);
        }

        #endregion

        #region Audio services

        /// <summary>
        /// Requires an audio controller, so it only works while in a meeting; errors are logged and
        /// returned.
        /// </summary>
        public ZoomResult SetMuteOnEntry(bool enabled) {
            if (audioController == null) {
                TaskUtil.GenerateAppCenterError("audioController is null");
                return ZoomResult.ServiceFailedResult;
            }
            var res = new ZoomResult(audioController.EnableMuteOnEntry(enabled, true));
            if (res.IsError) {
                logger.Error("SetMuteOnEntry: {res}", res);
            }
            return res;
        }

        #endregion

        #region Audio Device settings services

        /// <summary>
        /// The event carries the state read back from the SDK after the call, so subscribers see
        /// the real setting even when enabling or disabling failed.
        /// </summary>
        public ZoomResult SetMicAGC(bool enabled) {
            if (audioSettings == null) {
                TaskUtil.GenerateAppCenterError("audioSettings is null");
                return ZoomResult.ServiceFailedResult;
            }
            var res = new ZoomResult(audioSettings.EnableAutoAdjustMic(enabled));
            if (res.IsError) {
                logger.Error("SetMicAGC: {res}", res);
            }
            eventAggregator.GetEvent<MicAGCZoomEvent>().Publish(audioSettings.IsAutoAdjustMicEnabled());
            return res;
        }

        /// <summary>
        /// Same pattern as SetMicAGC: the published value is read back from the SDK, not taken from
        /// enabled.
        /// </summary>
        public ZoomResult SetOriginalMicAudio(bool enabled) {
            if (audioSettings == null) {
                TaskUtil.GenerateAppCenterError("audioSettings is null");
                return ZoomResult.ServiceFailedResult;
            }
            var res = new ZoomResult(audioSettings.EnableMicOriginalInput(enabled));
            if (res.IsError) {
                logger.Error("EnableMicOriginalInput: {res}", res);
            }
            eventAggregator.GetEvent<OriginalMicAudioZoomEvent>().Publish(audioSettings.IsMicOriginalInputEnable());
            return res;
        }

        /// <summary>
        /// Returns false when the settings context is missing, the same as when the setting is off.
        /// </summary>
        public bool GetMicAGC() {
            if (audioSettings == null) {
                TaskUtil.GenerateAppCenterError("audioSettings is null");
                return false;
            }
            return audioSettings.IsAutoAdjustMicEnabled();
        }

        public bool GetOriginalMicAudio() {
            if (audioSettings == null) {
                TaskUtil.GenerateAppCenterError("audioSettings is null");
                return false;
            }
            return audioSettings.IsMicOriginalInputEnable();
        }

        #endregion

        /// <summary>
        /// Single success test for SDK results and authentication results, used by the nested
        /// classes as well.
        /// </summary>
        public static bool IsZoomSuccess(SDKError error) => error == SDKError.SDKERR_SUCCESS;
        public static bool IsZoomSuccess(AuthResult res) => res == AuthResult.AUTHRET_SUCCESS;

        #region Video container/element internal classes

        /// <summary>
        /// Lifecycle: SetPosition can be called before Initialize and only stores coordinates;
        /// Initialize creates the SDK container at those coordinates; added elements always get the
        /// container's full rectangle; Uninitialize removes the elements and then destroys the SDK
        /// container.
        /// </summary>
        private class ZoomVideoContainer : IZoomVideoContainer {
            private readonly ZoomService zoomService;

            private readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();

            private readonly IList<IZoomVideoElement> videoElements = new List<IZoomVideoElement>();

            public ZoomVideoContainer(ZoomService zoomService) {
                this.zoomService = zoomService;
            }

            public ICustomizedVideoContainerDotNetWrap ZoomVideoContainerInternal { get; set; }

            public bool IsInitialized => ZoomVideoContainerInternal != null;

            private Rect Coordinates;
            public Rect Position => new Rect {
                Left = Coordinates.Left,
                Top = Coordinates.Top,
                Right = Coordinates.Right,
                Bottom = Coordinates.Bottom
            };

            /// <summary>
            /// Width and Height are taken from Right and Bottom, which matches the real size only
            /// when Left and Top are 0; with Left 10 and Right 650 the width reported is 650.
            /// </summary>
            public Size Size => new Size {
                Width = Coordinates.Right,
                Height = Coordinates.Bottom
            };

            /// <summary>
            /// Reorders the rectangle into the top, left, bottom, right parameter order of the
            /// overload below.
            /// </summary>
            public ZoomResult SetPosition(Rect rect) {
                return SetPosition(rect.Top, rect.Left, rect.Bottom, rect.Right);
            }

            /// <summary>
            /// Before Initialize only the coordinates are stored. Afterwards the SDK container is
            /// resized first and coordinates are stored only on success. Every element then
            /// receives the same full rectangle.
            /// </summary>
            public ZoomResult SetPosition(int top, int left, int bottom, int right) {
                ZoomResult res = ZoomResult.SuccessResult;
                if (ZoomVideoContainerInternal != null) {
                    res = new ZoomResult(ZoomVideoContainerInternal.Resize(new RECT {
                        Top = top,
                        Left = left,
                        Right = right,
                        Bottom = bottom
                    }));
                }
                if (res.IsSuccess) {
                    Coordinates.Top = top;
                    Coordinates.Left = left;
                    Coordinates.Bottom = bottom;
                    Coordinates.Right = right;
                    foreach (var ve in videoElements) {
                        ve.SetPosition(top, left, bottom, right);
                    }
                }
                return res;
            }

            /// <summary>
            /// Fails when already initialized. On success it subscribes to the container's window
            /// messages, which are removed again in Uninitialize.
            /// </summary>
            public ZoomResult Initialize(IntPtr hWnd) {
                ZoomResult res;
                if (IsInitialized) {
                    res = ZoomResult.ServiceFailedResult;
                } else {
                    res = zoomService.InitializeVideoContainer(hWnd, Coordinates, out var videoContainer);
                    if (res.IsSuccess) {
                        ZoomVideoContainerInternal = videoContainer;
                        ZoomVideoContainerInternal.Add_CB_onWindowMsgNotification(OnWindowMsgNotification);
                    }
                }
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Video Container Initialize: {res}",
                    res);
                return res;
            }

            /// <summary>
            /// Order matters: the window message handler is removed and elements are released
            /// before the SDK container is destroyed. If destroying fails the internal reference
            /// stays set, so IsInitialized is still true.
            /// </summary>
            public ZoomResult Uninitialize() {
                ZoomVideoContainerInternal?.Remove_CB_onWindowMsgNotification(OnWindowMsgNotification);
                RemoveAllVideoElements();
                ZoomResult res = UninitializeInternal();
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Video Container Uninitialize: {res}",
                    res);
                return res;
            }

            /// <summary>
            /// Position is set before Initialize, so the SDK element is created at the container's
            /// rectangle. The element is added to the list even when its Initialize fails, so later
            /// SetPosition and RemoveAllVideoElements still reach it.
            /// </summary>
            public ZoomResult AddActiveVideoElement(out IZoomActiveVideoElement videoElement) {
                videoElement = null;
                ZoomResult res;
                res = zoomService.CreateActiveVideoElement(out var element);
                if (res.IsSuccess) {
                    videoElement = element;
                    element.SetPosition(Coordinates);
                    res = element.Initialize(this);
                    videoElements.Add(videoElement);
                }
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Add ACTIVE element: {res}",
                    res);
                return res;
            }

            /// <summary>
            /// Same steps as AddActiveVideoElement for a per-user element; it is added to the list
            /// whatever its Initialize returns.
            /// </summary>
            public ZoomResult AddUserVideoElement(out IZoomUserVideoElement videoElement) {
                videoElement = null;
                ZoomResult res;
                res = zoomService.CreateUserVideoElement(out var element);
                if (res.IsSuccess) {
                    videoElement = element;
                    element.SetPosition(Coordinates);
                    res = element.Initialize(this);
                    videoElements.Add(videoElement);
                }
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Add USER element: {res}",
                    res);
                return res;
            }

            /// <summary>
            /// Each element drops its SDK reference with skipInternal true, so no per-element SDK
            /// destroy call is made, then the list is emptied; the result is always success.
            /// </summary>
            public ZoomResult RemoveAllVideoElements() {
                foreach (var ve in videoElements) {
                    ve.Uninitialize(true);
                }
                videoElements.Clear();

                logger.Warn("Skipping DestroyAllVideoElements due to Zoom bug");
                return ZoomResult.SuccessResult;
            }

            /// <summary>
            /// Clears the SDK reference only when the destroy call succeeds; with no SDK container
            /// it returns success.
            /// </summary>
            private ZoomResult UninitializeInternal() {
                if (ZoomVideoContainerInternal != null) {
                    ZoomResult res = zoomService.DestroyVideoContainer(ZoomVideoContainerInternal);
                    if (res.IsSuccess) {
                        ZoomVideoContainerInternal = null;
                    }
                    logger.Log(
                        res.IsError ? LogLevel.Error : LogLevel.Debug,
                        "Uninitialize internal: {res}",
                        res);
                    return res;
                }
                return ZoomResult.SuccessResult;
            }

            /// <summary>
            /// Only the four mouse messages are handled; each calls its hook and logs at Trace, and
            /// all other messages are ignored.
            /// </summary>
            private void OnWindowMsgNotification(uint uMsg, UIntPtr wParam, IntPtr lParam) {
                switch (uMsg) {
                    case WM_LBUTTONDOWN:
                        OnLeftMouseDown();
                        logger.Trace("Window message: LEFT BUTTON DOWN");
                        break;
                    case WM_LBUTTONUP:
                        OnLeftMouseUp();
                        logger.Trace("Window message: LEFT BUTTON UP");
                        break;
                    case WM_LBUTTONDBLCLK:
                        OnLeftMouseDoubleClick();
                        logger.Trace("Window message: LEFT BUTTON DOUBLE");
                        break;
                    case WM_RBUTTONUP:
                        OnRightMouseUp();
                        logger.Trace("Window message: RIGHT BUTTON UP");
                        break;
                }
            }

            /// <summary>
            /// Empty hooks called by OnWindowMsgNotification.
            /// </summary>
            protected virtual void OnLeftMouseDown() { }
            protected virtual void OnLeftMouseUp() { }
            protected virtual void OnLeftMouseDoubleClick() { }
            protected virtual void OnRightMouseUp() { }
        }

        /// <summary>
        /// Shared base for render elements: it holds the SDK element, keeps coordinates that can be
        /// set before initialization, and leaves the render type to the subclasses.
        /// </summary>
        private abstract class ZoomVideoElement : IZoomVideoElement {
            public ZoomVideoContainer VideoContainer { get; set; }
            protected IVideoRenderElementDotNetWrap ZoomVideoElementInternal { get; set; }

            public bool IsInitialized => ZoomVideoElementInternal != null;

            private Rect Coordinates;
            public Rect Position => new Rect {
                Left = Coordinates.Left,
                Top = Coordinates.Top,
                Right = Coordinates.Right,
                Bottom = Coordinates.Bottom
            };

            public Size Size => new Size {
                Width = Coordinates.Right,
                Height = Coordinates.Bottom
            };

            public ZoomResult SetPosition(Rect rect) {
                return SetPosition(rect.Top, rect.Left, rect.Bottom, rect.Right);
            }
            /// <summary>
            /// Before initialization only the coordinates are stored; afterwards the SDK element is
            /// moved first and coordinates are stored only on success.
            /// </summary>
            public ZoomResult SetPosition(int top, int left, int bottom, int right) {
                ZoomResult res = ZoomResult.SuccessResult;
                if (ZoomVideoElementInternal != null) {
                    res = new ZoomResult(ZoomVideoElementInternal.SetPos(new RECT {
                        Top = top,
                        Left = left,
                        Right = right,
                        Bottom = bottom
                    }));
                }
                if (res.IsSuccess) {
                    Coordinates.Top = top;
                    Coordinates.Left = left;
                    Coordinates.Bottom = bottom;
                    Coordinates.Right = right;
                }
                return res;
            }

            private readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();

            /// <summary>
            /// Needs an initialized container; if its SDK container is null the call throws inside
            /// the try and is reported to Crashes as a failure. Hiding names only logs on failure,
            /// while a failed SetPos or Show destroys the new element and returns that error. Those
            /// early returns skip the closing log.
            /// </summary>
            protected virtual ZoomResult Initialize(ZoomVideoContainer videoContainer, VideoRenderElementType renderType) {
              ZoomResult res;

                if (IsInitialized) {
                    res = ZoomResult.ServiceFailedResult;
                } else if (videoContainer == null) {
                Analytics.TrackEvent("Zoom video element initialize without container");
                    res = ZoomResult.ServiceFailedResult;
                } else {
                    try {
                    var internalVideoElement = videoContainer.ZoomVideoContainerInternal.CreateVideoElement(renderType);
                        if (internalVideoElement == null) {
                            return ZoomResult.ServiceFailedResult;
                        } else {
                            SDKError resShowNames = internalVideoElement.EnableShowScreenNameOnVideo(false);
                            if (!IsZoomSuccess(resShowNames)) {
                                logger.Error("EnableShowScreenNameOnVideo {showNamesRes}", resShowNames);
                            }
                            SDKError resSetPos = internalVideoElement.SetPos(new RECT {
                                Top = Coordinates.Top,
                                Left = Coordinates.Left,
                                Right = Coordinates.Right,
                                Bottom = Coordinates.Bottom
                            });
                            if (!IsZoomSuccess(resSetPos)) {
                                logger.Error("SetPos {setPosRes}", resSetPos);
                            videoContainer.ZoomVideoContainerInternal.DestroyVideoElement(internalVideoElement);
                                return new ZoomResult(resSetPos);
                            } else {
                                SDKError resShow = internalVideoElement.Show();
                                if (!IsZoomSuccess(resShow)) {
                                    logger.Error("SetPos {showRes}", resShow);
                                videoContainer.ZoomVideoContainerInternal.DestroyVideoElement(internalVideoElement);
                                    return new ZoomResult(resShow);
                                } else {
                            // The container reference and SDK element are stored only after Show
                            // succeeds, so IsInitialized becomes true only for a fully shown
                            // element.
                            ZoomVideoElementInternal = internalVideoElement;
                                    VideoContainer = videoContainer;
                                    res = ZoomResult.SuccessResult;
                                }
                            }
                        }
                    } catch(Exception ex) {
                        Crashes.TrackError(ex);
                        res = ZoomResult.ServiceFailedResult;
                    }
                }

                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Video Element Initialize: {res}",
                    res);
                return res;
            }

            /// <summary>
            /// skipInternal true drops the SDK reference without asking the container to destroy
            /// the element. Calling this on an element that is not initialized returns failure.
            /// </summary>
            public virtual ZoomResult Uninitialize(bool skipInternal) {
                ZoomResult res;
                if (!IsInitialized) {
                    res = ZoomResult.ServiceFailedResult;
                } else {
                    ZoomResult zoomUninit = skipInternal
                        ? ZoomResult.SuccessResult
                    : new ZoomResult(VideoContainer.ZoomVideoContainerInternal.DestroyVideoElement(ZoomVideoElementInternal));
                    if (zoomUninit.IsSuccess) {
                        ZoomVideoElementInternal = null;
                    }
                    res = zoomUninit;
                }
                logger.Log(
                    res.IsError ? LogLevel.Error : LogLevel.Debug,
                    "Video Element Uninitialize: {res}",
                    res);
                return res;
            }
        }

        /// <summary>
        /// Renders whichever participant the SDK treats as active, publishes that participant's id
        /// on each change, and keeps a requested started state that is reconciled with the SDK.
        /// </summary>
        private class ZoomActiveVideoElement : ZoomVideoElement, IZoomActiveVideoElement {
            private readonly IEventAggregator eventAggregator;
            /// <summary>
            /// started is the state the SDK last accepted; startRequested is what the caller wants.
            /// They differ until a Start or Stop call succeeds.
            /// </summary>
            private bool started;
            private bool startRequested;

            public ZoomActiveVideoElement(IEventAggregator eventAggregator) {
                this.eventAggregator = eventAggregator;
            }

            private readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();

            /// <summary>
            /// The render-user callback is registered on the container after base initialization
            /// succeeds, and any start request made before initialization is applied now.
            /// </summary>
            public ZoomResult Initialize(ZoomVideoContainer videoContainer) {
                ZoomResult res = Initialize(videoContainer, VideoRenderElementType.VideoRenderElementType_ACTIVE_VIDEO);
                if (res.IsSuccess) {
                    VideoContainer.ZoomVideoContainerInternal.Add_CB_onRenderUserChanged(OnRenderUserChanged);
                    SetRequestedStart();
                }
                return res;
            }

            public override ZoomResult Uninitialize(bool skipInternal) {
                // An element whose initialization failed has no container.
                VideoContainer?.ZoomVideoContainerInternal.Remove_CB_onRenderUserChanged(OnRenderUserChanged);
                return base.Uninitialize(skipInternal);
            }

            /// <summary>
            /// Records the request and applies it at once; Initialize applies it again after setup.
            /// </summary>
            public ZoomResult SetStarted(bool started) {
                startRequested = started;
                return SetRequestedStart();
            }

            private IActiveVideoRenderElementDotNetWrap ZoomActiveVideoElementInternal => ZoomVideoElementInternal as IActiveVideoRenderElementDotNetWrap;

            /// <summary>
            /// Acts only when the two states differ, and updates started only on success, so a
            /// failed Start or Stop is retried on the next SetStarted. With started false and
            /// startRequested true, a failing Start leaves started false.
            /// </summary>
            private ZoomResult SetRequestedStart() {
                ZoomResult res = ZoomResult.SuccessResult;
                if (started != startRequested) {
                    SDKError res2;
                    if (startRequested) {
                        res2 = ZoomActiveVideoElementInternal.Start();
                        logger.Info("ACTIVE video element START result {zoomRes}", res2);
                    } else {
                        res2 = ZoomActiveVideoElementInternal.Stop();
                        logger.Info("ACTIVE video element STOP result {zoomRes}", res2);
                    }
                    res = new ZoomResult(res2);
                    if (res.IsSuccess) {
                        started = startRequested;
                    }
                }
                return res;
            }

            /// <summary>
            /// Publishes the id of the user now rendered in the active element.
            /// </summary>
            private void OnRenderUserChanged(IVideoRenderElementDotNetWrap pElement, uint userId) {
                logger.Debug("Active video changed {userId}", userId);
                eventAggregator.GetEvent<UserActiveVideoZoomEvent>().Publish(userId);
            }
        }

        /// <summary>
        /// Shows a single participant's video. requestedUserId is what the caller asked for and
        /// subscribedUserId is what the SDK last accepted.
        /// </summary>
        private class ZoomUserVideoElement : ZoomVideoElement, IZoomUserVideoElement {
            private readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();

            private uint? subscribedUserId;

            private uint? requestedUserId;

            public ZoomUserVideoElement() { }

            public ZoomResult Initialize(ZoomVideoContainer videoContainer) {
                ZoomResult res = Initialize(videoContainer, VideoRenderElementType.VideoRenderElementType_USER_VIDEO);
                if (res.IsSuccess) {
                    ShowRequestedUser();
                }
                return res;
            }

            /// <summary>
            /// A null id asks to unsubscribe from the current user; the request is kept even when
            /// the element is not initialized yet.
            /// </summary>
            public ZoomResult ShowUser(uint? userId) {
                requestedUserId = userId;
                return ShowRequestedUser();
            }

            private INormalVideoRenderElementDotNetWrap ZoomNormalVideoElementInternal => ZoomVideoElementInternal as INormalVideoRenderElementDotNetWrap;

            /// <summary>
            /// Skipped while there is no SDK element, so Initialize later applies the stored
            /// request. Switching from user 4 to 9 calls Subscribe(9) directly, and ShowUser(null)
            /// then calls Unsubscribe(9). SDK exceptions are reported to Crashes and treated as
            /// SDKERR_SERVICE_FAILED.
            /// </summary>
            private ZoomResult ShowRequestedUser() {
                ZoomResult res = ZoomResult.SuccessResult;
                if (subscribedUserId != requestedUserId && ZoomNormalVideoElementInternal != null) {
                    SDKError res2;
                    if (requestedUserId == null) {
                        try {
                            // requestedUserId is null and differs from subscribedUserId here, so
                            // subscribedUserId has a value and the cast cannot fail.
                            res2 = ZoomNormalVideoElementInternal.Unsubscribe((uint)subscribedUserId);
                        } catch (Exception ex) {
                            Crashes.TrackError(ex, new Dictionary<string, string> {
                                { "subscribedUserId", subscribedUserId?.ToString() }
                            });
                            res2 = SDKError.SDKERR_SERVICE_FAILED;
                        }
                        logger.Info("USER video element UNSUBSCRIBE: {userId} {zoomRes}", (uint)subscribedUserId, res2);
                    } else {
                        try {
                            res2 = ZoomNormalVideoElementInternal.Subscribe((uint)requestedUserId);
                        } catch (Exception ex) {
                            Crashes.TrackError(ex, new Dictionary<string, string> {
                                { "requestedUserId", requestedUserId?.ToString() }
                            });
                            res2 = SDKError.SDKERR_SERVICE_FAILED;
                        }
                        logger.Info("USER video element SUBSRIBE: {userId} {zoomRes}", (uint)requestedUserId, res2);
                    }
                    res = new ZoomResult(res2);
                    if (res.IsSuccess) {
                        // Updated only on success, so a failed subscribe or unsubscribe is retried
                        // by the next ShowUser or Initialize.
                        subscribedUserId = requestedUserId;
                    }
                }
                return res;
            }
        }

        #endregion
    }

    #endregion
}
