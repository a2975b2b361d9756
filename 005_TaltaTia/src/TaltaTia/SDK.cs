/*
 * Drives a meeting join through a singleton meeting SDK wrapper. The constructor initializes the
 * wrapper, and JoinMeeting then stores the URL and starts authentication. When authentication
 * succeeds, its callback launches a join without login, using the number taken from the URL's last
 * path segment. The status callback then keeps the UI on the video wall, pins the content window
 * topmost and, for JoinMeetingWSecondSource, opens the sharing-app picker once. An ended meeting,
 * a failed authentication or a rejected join exits the Windows Forms application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZOOM_SDK_DOTNET_WRAP;

namespace TaltaTia
{
	public class SDK : ISDK
	{
		/// <summary>
		/// Set by JoinMeetingWSecondSource and reset there only when SDKAuth fails synchronously;
		/// read and cleared by the status handler.
		/// </summary>
		private bool shouldShowSecondSource { get; set; } = false;
		/// <summary>
		/// Written by JoinMeeting before authentication, read later when the authentication
		/// callback launches the join.
		/// </summary>
		private string JoinMeeting_URL { get; set; }
		/// <summary>
		/// Returns empty for a null or empty URL; for "/" the trimmed path is empty, Split yields
		/// one empty segment, and the result is also empty.
		/// </summary>
		private string JoinMeeting_ID {
			get
			{
				if (!string.IsNullOrEmpty(JoinMeeting_URL))
				{
					// The ID is the last '/' segment of the path, so ".../j/123456789", ".../j/123456789/"
					// and ".../j/123456789?pwd=..." give "123456789".
					var URLParts = JoinMeeting_URL.Split('?')[0].TrimEnd('/').Split('/').ToList();

					if (URLParts != null && URLParts.Count > 0)
						return URLParts.Last();
				}

				return "";
			}
		}
		/// <summary>
		/// Called by the auth service after SDKAuth completes; only a successful result continues
		/// to the join.
		/// </summary>
		private void JoinMeeting_AuthResponse(AuthResult ret)
        {
            if (ret == AuthResult.AUTHRET_SUCCESS)
            {
				this.JoinMeeting_Launch();
            }
            else
            {
				try
				{
					// Any exception from Exit is swallowed so the callback returns normally.
					System.Windows.Forms.Application.Exit();
				}
				catch (Exception)
				{
				}
            }
        }

		private void JoinMeeting_StatusChanged(MeetingStatus status, int iResult)
		{
			if (status == MeetingStatus.MEETING_STATUS_ENDED)
			{
				try
				{
					System.Windows.Forms.Application.Exit();
				}
				catch (Exception)
				{
				}
			}
			else
			{
				// Runs on every status other than ended, so the video wall layout is requested
				// again on each change.
				CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetUIController().SwitchToVideoWall();

				if (this.shouldShowSecondSource && MeetingStatus.MEETING_STATUS_INMEETING == status)
				{
					// Opened once in the meeting; the flag is cleared first, so it opens once per join.
					this.shouldShowSecondSource = false;
					CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingShareController().ShowSharingAppSelectWnd();
				}

				// Every in-meeting notification pins the window again, not only the first.
				if (MeetingStatus.MEETING_STATUS_INMEETING == status)
				{
					this.GetMeetingUIHwnd();
				}
			}
		}

		private void JoinMeeting_Launch()
        {
			// Only the meeting number is set on the without-login parameters.
			JoinParam joinParam = new JoinParam();
			joinParam.userType = SDKUserType.SDK_UT_WITHOUT_LOGIN;
			JoinParam4WithoutLogin joinParam4WithoutLogin = new JoinParam4WithoutLogin();
			// ulong.Parse throws FormatException when the ID is empty or not all digits, and
			// OverflowException above ulong.MaxValue.
			joinParam4WithoutLogin.meetingNumber = ulong.Parse(this.JoinMeeting_ID);
			joinParam.withoutloginJoin = joinParam4WithoutLogin;

			// Auto-join audio and auto full-screen video are enabled on every launch, before Join.
			CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetAudioSettings().EnableAutoJoinAudio(true);
			CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetGeneralSettings().EnableAutoFullScreenVideoWhenJoinMeeting(true);

			// The status handler is registered before Join so early status changes reach it; removed
			// first, so repeated launches keep one handler.
			CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Remove_CB_onMeetingStatusChanged(new onMeetingStatusChanged(this.JoinMeeting_StatusChanged));
			CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Add_CB_onMeetingStatusChanged(new onMeetingStatusChanged(this.JoinMeeting_StatusChanged));
			SDKError result = CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Join(joinParam);
			// A rejected join quits the application, as a failed authentication does.
			if (result != SDKError.SDKERR_SUCCESS)
				System.Windows.Forms.Application.Exit();
		}

        /// <summary>
        /// SWP_NOMOVE and SWP_NOSIZE keep the window's position and size, so the zero coordinates
        /// are ignored and only the z-order changes to topmost.
        /// </summary>
        public void GetMeetingUIHwnd()
        {
			try
            {
				IntPtr wndPtr = WindowAPIs.FindWindow("ZPContentViewWndClass", null);
				uint uFlags = WindowAPIs.SWP_NOMOVE | WindowAPIs.SWP_NOSIZE;
				WindowAPIs.SetWindowPos(wndPtr, WindowAPIs.HWND_TOPMOST, 0, 0, 0, 0, uFlags);
			}
			catch(Exception)
            {
            }
			
		}

		/// <summary>
		/// Collects the device IDs of all listed cameras and selects the first one; does nothing
		/// when the list is null or empty.
		/// </summary>
		public void a()
		{
			List<string> listDevice = new List<string>();

			ICameraInfoDotNetWrap[] cameraList = CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetVideoSettings().GetCameraList();
			if (cameraList != null && cameraList.Length > 0)
			{
				foreach (ICameraInfoDotNetWrap cameraInfoDotNetWrap in cameraList)
				{
					listDevice.Add(cameraInfoDotNetWrap.GetDeviceId());
				}
			}
			if (listDevice.Count > 0)
				CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetVideoSettings().SelectCamera(listDevice[0]);
		}

		/// <summary>
		/// Only writes a fixed line to the console.
		/// </summary>
		public void b()
		{
			Console.WriteLine("hhhh");
		}

		/// <summary>
		/// Arms the picker flag before joining; a later asynchronous authentication failure exits
		/// the application instead of clearing it.
		/// </summary>
		public bool JoinMeetingWSecondSource(string sdkKey, string sdkSecret, string url)
        {
			shouldShowSecondSource = true;
			if (JoinMeeting(sdkKey, sdkSecret, url))
				return true;
			else
            {
				shouldShowSecondSource = false;
				return false;
            }
        }

		public bool JoinMeeting(string sdkKey, string sdkSecret, string url)
        {
			JoinMeeting_URL = url;
			// The handler must be registered before SDKAuth; a true result means only that
			// authentication started, and the join follows in the callback. Removed first, so
			// repeated calls keep one handler and one join.
			CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().Remove_CB_onAuthenticationReturn(new onAuthenticationReturn(this.JoinMeeting_AuthResponse));
			CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().Add_CB_onAuthenticationReturn(new onAuthenticationReturn(this.JoinMeeting_AuthResponse));

			AuthParam param = new AuthParam();
			param.appKey = sdkKey;
			param.appSecret = sdkSecret;
			// SDKAuth's result only tells whether the request was accepted; the outcome arrives in
			// JoinMeeting_AuthResponse.
			var result = CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().SDKAuth(param);
			if (result == SDKError.SDKERR_SUCCESS)
				return true;
			else
				return false;
		}

		/// <summary>
		/// An end request is sent first, then a leave request.
		/// </summary>
		public void CloseMeeting()
		{
			CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Leave(LeaveMeetingCmd.END_MEETING);
			CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Leave(LeaveMeetingCmd.LEAVE_MEETING);
		}

		/// <summary>
		/// The shared wrapper is initialized here, so an SDK must be constructed before JoinMeeting
		/// is called.
		/// </summary>
		public SDK()
        {
			InitParam initParam = default(InitParam);
			initParam.web_domain = "https://zoom.us";
			CZoomSDKeDotNetWrap.Instance.Initialize(initParam);
		}
	}
}
