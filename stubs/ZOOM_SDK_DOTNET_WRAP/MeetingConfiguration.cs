// Stand-in for the Zoom meeting SDK's .NET wrapper: the meeting configuration, the options that
// shape the meeting UI. It keeps what callers set. See README.
namespace ZOOM_SDK_DOTNET_WRAP
{
    public interface IMeetingConfigurationDotNetWrap
    {
        void EnableInviteLinkOnMeetingUI(bool bEnable);
        void HideCopyUrlOnInviteWindow(bool bHide);
        void HidePollOnMeetingUI(bool bHide);
        void RedirectClickCustomLiveStreamMenuEvent(bool bRedirect);
    }

    internal class MeetingConfigurationDotNetWrap : IMeetingConfigurationDotNetWrap
    {
        internal bool InviteLinkOnMeetingUI { get; private set; } = true;
        internal bool CopyUrlOnInviteWindowHidden { get; private set; }
        internal bool PollOnMeetingUIHidden { get; private set; }
        internal bool CustomLiveStreamMenuRedirected { get; private set; }

        /// <summary>
        /// The SDK shows or hides parts of its meeting window. This stub only keeps the flag and
        /// logs the call, because there is no window here.
        /// </summary>
        public void EnableInviteLinkOnMeetingUI(bool bEnable)
        {
            InviteLinkOnMeetingUI = bEnable;
            CZoomSDKeDotNetWrap.Log($"EnableInviteLinkOnMeetingUI {bEnable}");
        }

        public void HideCopyUrlOnInviteWindow(bool bHide)
        {
            CopyUrlOnInviteWindowHidden = bHide;
            CZoomSDKeDotNetWrap.Log($"HideCopyUrlOnInviteWindow {bHide}");
        }

        public void HidePollOnMeetingUI(bool bHide)
        {
            PollOnMeetingUIHidden = bHide;
            CZoomSDKeDotNetWrap.Log($"HidePollOnMeetingUI {bHide}");
        }

        public void RedirectClickCustomLiveStreamMenuEvent(bool bRedirect)
        {
            CustomLiveStreamMenuRedirected = bRedirect;
            CZoomSDKeDotNetWrap.Log($"RedirectClickCustomLiveStreamMenuEvent {bRedirect}");
        }
    }
}
