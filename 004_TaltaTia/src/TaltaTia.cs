/*
 * Exposes a COM-visible object that joins an online meeting without logging in, using only a
 * meeting link. The constructor initializes the shared SDK instance. JoinMeeting stores the link,
 * registers an authentication callback and starts authentication. When that callback reports
 * success, JoinMeeting_Launch takes the meeting number from the link, enables auto audio and
 * full-screen video, registers a status handler and joins. The status handler switches to the
 * video wall, can open the share-app picker once, and raises the meeting window to topmost. An
 * ended meeting or a failed authentication calls CloseMeeting, so the link and the share flag must
 * be set before authentication starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

using ZOOM_SDK_DOTNET_WRAP;

namespace TaltaTia
{
    /// <summary>
    /// The fixed GUIDs and ComVisible attributes give COM clients a stable interface and class to
    /// bind to.
    /// </summary>
    [ComVisible(true)]
    [Guid("E36BBF07-591E-4959-97AE-D439CBA392FB")]
    public interface ISDK {       

        /// <summary>
        /// Returns whether the authentication request was accepted. The join itself happens later,
        /// in the authentication callback.
        /// </summary>
        bool JoinMeeting(string sdkKey, string sdkSecret, string url);

        void a();
        void b();

        void CloseMeeting();
        
    }

    [ComVisible(true)]
    [Guid("A6574755-925A-4E41-A01B-B6A0EEF72DF0")]
    public class SDK : ISDK
    {

        /// <summary>
        /// Set by JoinMeetingWSecondSource and cleared by the status handler the first time the
        /// meeting reaches the in-meeting state.
        /// </summary>
        private bool shouldShowSecondSource { get; set; } = false;

        /// <summary>
        /// Kept from JoinMeeting until the authentication callback, which reads it through
        /// JoinMeeting_ID.
        /// </summary>
        private string JoinMeeting_URL { get; set; }
        private string JoinMeeting_ID
        {
            get
            {
                if (!string.IsNullOrEmpty(JoinMeeting_URL))
                {
                    var comp = JoinMeeting_URL.Split('?')[0].TrimEnd('/').Split('/').ToList();
                    if (comp != null && comp.Count > 0)
                    {
                        // Returns the last '/'-separated segment of the path, without the query
                        // string (such as a password) or a trailing slash.
                        return comp.Last();
                    }
                }

                return "";
            }
        }

        private void JoinMeeting_AuthResponse(AuthResult ret)
        {
            // Runs as the SDK's authentication callback. Only a success result goes on to join;
            // any other result tears down through CloseMeeting and ignores its exceptions.
            if (ret == AuthResult.AUTHRET_SUCCESS)
            {
                JoinMeeting_Launch();
            }
            else
            {
                try
                {
                    CloseMeeting();
                }
                catch (Exception e) { }
            }
        }

        private void JoinMeeting_StatusChanged(MeetingStatus status, int iResult)
        {
            // An ended meeting closes the session. Every other status switches the view to the
            // video wall.
            if (status == MeetingStatus.MEETING_STATUS_ENDED)
            {
                try
                {
                    CloseMeeting();
                }
                catch (Exception e)
                {

                }
            }
            else
            {
                CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetUIController().SwitchToVideoWall();

                // Fires once the meeting is joined, so the share window has a meeting to share into.
                if (shouldShowSecondSource == true && status == MeetingStatus.MEETING_STATUS_INMEETING)
                {
                    // Cleared before opening the picker, so a later in-meeting status does not
                    // open it again.
                    shouldShowSecondSource = false;

                    CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingShareController().ShowSharingAppSelectWnd();
                }

                
                if (MeetingStatus.MEETING_STATUS_INMEETING == status)
                {
                    GetMeetingUIHwnd();
                }
            }
        }


        private void JoinMeeting_Launch()
        {
            JoinParam joinParam = new JoinParam();
            joinParam.userType = SDKUserType.SDK_UT_WITHOUT_LOGIN;
            JoinParam4WithoutLogin noLoginJoin = new JoinParam4WithoutLogin();
            // Throws FormatException when the meeting ID is empty or has non-digits; a link ending
            // in "/123456789" (or "/123456789?pwd=...") gives 123456789.
            noLoginJoin.meetingNumber = ulong.Parse(JoinMeeting_ID);
            joinParam.withoutloginJoin = noLoginJoin;

            CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetAudioSettings().EnableAutoJoinAudio(true);
            CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetGeneralSettings().EnableAutoFullScreenVideoWhenJoinMeeting(true);
            // Removed first, so repeated joins keep one status handler on the shared SDK instance.
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Remove_CB_onMeetingStatusChanged(new onMeetingStatusChanged(this.JoinMeeting_StatusChanged));
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Add_CB_onMeetingStatusChanged(new onMeetingStatusChanged(this.JoinMeeting_StatusChanged));

            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Join(joinParam);
        }

        /// <summary>
        /// Finds the meeting content window by its window class and pins it above other windows.
        /// Any exception is swallowed, so this call never fails the status callback.
        /// </summary>
        public void GetMeetingUIHwnd()
        {
            try
            {
                var hwnd = WindowAPIs.FindWindow("ZPContentViewWndClass", null);
                // SWP_NOSIZE and SWP_NOMOVE: only the z-order changes to topmost.
                WindowAPIs.SetWindowPos(hwnd, WindowAPIs.HWND_TOPMOST, 0, 0, 0, 0, WindowAPIs.SWP_NOSIZE | WindowAPIs.SWP_NOMOVE);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Every new SDK object initializes the shared wrapper instance with the fixed web domain.
        /// </summary>
        public SDK()
        {
            InitParam initParam = new InitParam();
            initParam.web_domain = "https://zoom.us";

            CZoomSDKeDotNetWrap.Instance.Initialize(initParam);
        }

        /// <summary>
        /// Gathers the device ID of each reported camera and selects the first one. Does nothing
        /// when the list is null or empty.
        /// </summary>
        public void a()
        {

            List<string> cameraList = new List<string>();

            var cList = CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetVideoSettings().GetCameraList();

            if (cList != null && cList.Length > 0)
            {
                foreach (var item in cList)
                {
                    cameraList.Add(item.GetDeviceId());
                }
            }

            if (cameraList.Count > 0)
            {
                CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetVideoSettings().SelectCamera(cameraList[0]);
            }
        }

        public void b()
        {
            Console.WriteLine("hhhh");
        }

        /// <summary>
        /// The flag is set before JoinMeeting, so the status handler can read it once the join
        /// completes. It is reset when the authentication request is refused, so a later plain
        /// JoinMeeting does not open the share picker.
        /// </summary>
        public bool JoinMeetingWSecondSource(string sdkKey, string sdkSecret, string url)
        {
            shouldShowSecondSource = true;

            if(JoinMeeting(sdkKey, sdkSecret, url) == true)
            {
                return true;
            } else
            {
                shouldShowSecondSource = false;
                return false;
            }
        }

        public bool JoinMeeting(string sdkKey, string sdkSecret, string url)
        {
            // Stored before authentication starts, because the success callback parses the meeting
            // number from it.
            JoinMeeting_URL = url;

            // Removed first, so after several calls one authentication result launches one join.
            CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().Remove_CB_onAuthenticationReturn(new onAuthenticationReturn(this.JoinMeeting_AuthResponse));
            CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().Add_CB_onAuthenticationReturn(new onAuthenticationReturn(this.JoinMeeting_AuthResponse));

            AuthParam authParam = new AuthParam();
            authParam.appKey = sdkKey;
            authParam.appSecret = sdkSecret;
            

            // Returns false when the SDK refuses the request. Success only means authentication
            // started; the result arrives through JoinMeeting_AuthResponse.
            if (CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().SDKAuth(authParam) == SDKError.SDKERR_SUCCESS)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Issues the end command and then the leave command, always in that order. The callback
        /// callers ignore any exception from either one.
        /// </summary>
        public void CloseMeeting()
        {
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Leave(LeaveMeetingCmd.END_MEETING);
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Leave(LeaveMeetingCmd.LEAVE_MEETING);
        }


    }
}
