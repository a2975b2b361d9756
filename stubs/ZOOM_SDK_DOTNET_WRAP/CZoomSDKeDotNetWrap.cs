// Stand-in for the Zoom meeting SDK's .NET wrapper: the one shared SDK object. It keeps the state
// that callers read back and raises callbacks the way the SDK does, on the caller's
// synchronization context when there is one (the UI thread's message loop), else at once.
// Each call that changes state writes one line to standard error. See README.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZOOM_SDK_DOTNET_WRAP
{
    public class CZoomSDKeDotNetWrap
    {
        private static CZoomSDKeDotNetWrap instance;
        public static CZoomSDKeDotNetWrap Instance => instance ?? (instance = new CZoomSDKeDotNetWrap());

        private readonly AuthServiceDotNetWrap auth;
        private readonly MeetingServiceDotNetWrap meeting;
        private readonly CustomizedUIMgrDotNetWrap customizedUI;
        private readonly SettingServiceDotNetWrap setting = new SettingServiceDotNetWrap();
        private readonly CustomizedResourceHelperDotNetWrap customizedResources = new CustomizedResourceHelperDotNetWrap();

        internal bool Initialized { get; private set; }
        internal string WebDomain { get; private set; }

        private CZoomSDKeDotNetWrap()
        {
            auth = new AuthServiceDotNetWrap(this);
            meeting = new MeetingServiceDotNetWrap(this);
            customizedUI = new CustomizedUIMgrDotNetWrap(this);
        }

        public SDKError Initialize(InitParam initParam)
        {
            Initialized = true;
            WebDomain = initParam.web_domain;
            Log($"Initialize web_domain={initParam.web_domain} brand_name={initParam.brand_name} language={initParam.config_opts.customized_language.language_info}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError CleanUp()
        {
            Log("CleanUp");
            instance = null;
            return SDKError.SDKERR_SUCCESS;
        }

        public IAuthServiceDotNetWrap GetAuthServiceWrap() => auth;
        public IMeetingServiceDotNetWrap GetMeetingServiceWrap() => meeting;
        public ISettingServiceDotNetWrap GetSettingServiceWrap() => setting;
        public ICustomizedUIMgrDotNetWrap GetCustomizedUIMgrWrap() => customizedUI;
        public ICustomizedResourceHelperDotNetWrap RetrieveCustomizedResourceHelperWrap() => customizedResources;

        internal bool Authenticated => auth.Authenticated;
        internal bool AutoJoinAudio => setting.AutoJoinAudio;
        internal MeetingControllersDotNetWrap MeetingControllers => meeting.Controllers;

        internal static void Log(string message) => Console.Error.WriteLine("[zoom-sdk] " + message);

        private static readonly object raiseGate = new object();
        private static Task raised = Task.CompletedTask;

        /// <summary>
        /// Raises a callback on the caller's message loop when it has one, else at once. On a message
        /// loop it comes a moment later and in order, as a meeting's answers do, so a window shown by
        /// the call has loaded first.
        /// </summary>
        internal static void Raise(Action callback)
        {
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                callback();
                return;
            }
            lock (raiseGate)
                raised = raised.ContinueWith(_ => Task.Delay(100)).Unwrap().ContinueWith(_ => context.Post(__ => callback(), null));
        }
    }
}
