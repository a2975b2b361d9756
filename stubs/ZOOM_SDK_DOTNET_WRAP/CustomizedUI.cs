// Stand-in for the Zoom meeting SDK's .NET wrapper: the customized meeting UI, video containers in
// the caller's windows and the render elements in them. Nothing is drawn: containers and elements
// keep their window, position, visibility and the user they show, and an active video element
// reports the user it renders when it starts in a meeting. See README.
using System;
using System.Collections.Generic;

namespace ZOOM_SDK_DOTNET_WRAP
{
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public enum VideoRenderElementType
    {
        VideoRenderElementType_ACTIVE_VIDEO,
        VideoRenderElementType_USER_VIDEO,
    }

    public delegate void onWindowMsgNotification(uint uMsg, UIntPtr wParam, IntPtr lParam);
    public delegate void onRenderUserChanged(IVideoRenderElementDotNetWrap pElement, uint userid);

    public interface ICustomizedUIMgrDotNetWrap
    {
        ICustomizedVideoContainerDotNetWrap CreateVideoContainer(IntPtr hParentWnd, RECT rc);
        SDKError DestroyVideoContainer(ICustomizedVideoContainerDotNetWrap container);
    }

    public interface ICustomizedVideoContainerDotNetWrap
    {
        SDKError Show();
        SDKError Resize(RECT rc);
        IVideoRenderElementDotNetWrap CreateVideoElement(VideoRenderElementType type);
        SDKError DestroyVideoElement(IVideoRenderElementDotNetWrap element);
        SDKError DestroyAllVideoElement();
        // Mouse messages of the container's window.
        void Add_CB_onWindowMsgNotification(onWindowMsgNotification cb);
        void Remove_CB_onWindowMsgNotification(onWindowMsgNotification cb);
        void Add_CB_onRenderUserChanged(onRenderUserChanged cb);
        void Remove_CB_onRenderUserChanged(onRenderUserChanged cb);
    }

    public interface IVideoRenderElementDotNetWrap
    {
        SDKError Show();
        SDKError SetPos(RECT rc);
        SDKError EnableShowScreenNameOnVideo(bool bShow);
    }

    public interface IActiveVideoRenderElementDotNetWrap : IVideoRenderElementDotNetWrap
    {
        SDKError Start();
        SDKError Stop();
    }

    public interface INormalVideoRenderElementDotNetWrap : IVideoRenderElementDotNetWrap
    {
        SDKError Subscribe(uint userid);
        SDKError Unsubscribe(uint userid);
    }

    internal class CustomizedUIMgrDotNetWrap : ICustomizedUIMgrDotNetWrap
    {
        private readonly CZoomSDKeDotNetWrap sdk;
        private readonly List<CustomizedVideoContainerDotNetWrap> containers = new List<CustomizedVideoContainerDotNetWrap>();

        internal CustomizedUIMgrDotNetWrap(CZoomSDKeDotNetWrap sdk) => this.sdk = sdk;

        internal IReadOnlyList<CustomizedVideoContainerDotNetWrap> Containers => containers;

        public ICustomizedVideoContainerDotNetWrap CreateVideoContainer(IntPtr hParentWnd, RECT rc)
        {
            if (!sdk.Initialized || hParentWnd == IntPtr.Zero)
                return null;
            var container = new CustomizedVideoContainerDotNetWrap(sdk, hParentWnd, rc);
            containers.Add(container);
            CZoomSDKeDotNetWrap.Log($"CreateVideoContainer in window {hParentWnd} ({rc.Left},{rc.Top},{rc.Right},{rc.Bottom})");
            return container;
        }

        public SDKError DestroyVideoContainer(ICustomizedVideoContainerDotNetWrap container)
        {
            if (!containers.Remove(container as CustomizedVideoContainerDotNetWrap))
                return SDKError.SDKERR_INVALID_PARAMETER;
            CZoomSDKeDotNetWrap.Log("DestroyVideoContainer");
            return SDKError.SDKERR_SUCCESS;
        }
    }

    internal class CustomizedVideoContainerDotNetWrap : ICustomizedVideoContainerDotNetWrap
    {
        private readonly CZoomSDKeDotNetWrap sdk;
        private readonly List<VideoRenderElementDotNetWrap> elements = new List<VideoRenderElementDotNetWrap>();
        /// <summary>
        /// Nothing in this stub invokes this handler, so no mouse message of the container's window
        /// ever reaches its subscribers, unlike the SDK, which forwards them.
        /// </summary>
        private onWindowMsgNotification windowMsgNotification;
        private onRenderUserChanged renderUserChanged;

        internal IntPtr ParentWindow { get; }
        internal RECT Rect { get; private set; }
        internal bool Visible { get; private set; }
        internal IReadOnlyList<VideoRenderElementDotNetWrap> Elements => elements;

        internal CustomizedVideoContainerDotNetWrap(CZoomSDKeDotNetWrap sdk, IntPtr parentWindow, RECT rc)
        {
            this.sdk = sdk;
            ParentWindow = parentWindow;
            Rect = rc;
        }

        public SDKError Show()
        {
            Visible = true;
            CZoomSDKeDotNetWrap.Log("video container Show");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError Resize(RECT rc)
        {
            Rect = rc;
            CZoomSDKeDotNetWrap.Log($"video container Resize ({rc.Left},{rc.Top},{rc.Right},{rc.Bottom})");
            return SDKError.SDKERR_SUCCESS;
        }

        public IVideoRenderElementDotNetWrap CreateVideoElement(VideoRenderElementType type)
        {
            VideoRenderElementDotNetWrap element = type == VideoRenderElementType.VideoRenderElementType_ACTIVE_VIDEO
                ? new ActiveVideoRenderElementDotNetWrap(sdk, this)
                : (VideoRenderElementDotNetWrap)new NormalVideoRenderElementDotNetWrap(sdk);
            elements.Add(element);
            CZoomSDKeDotNetWrap.Log($"CreateVideoElement {type}");
            return element;
        }

        public SDKError DestroyVideoElement(IVideoRenderElementDotNetWrap element)
        {
            if (!elements.Remove(element as VideoRenderElementDotNetWrap))
                return SDKError.SDKERR_INVALID_PARAMETER;
            CZoomSDKeDotNetWrap.Log("DestroyVideoElement");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError DestroyAllVideoElement()
        {
            elements.Clear();
            CZoomSDKeDotNetWrap.Log("DestroyAllVideoElement");
            return SDKError.SDKERR_SUCCESS;
        }

        public void Add_CB_onWindowMsgNotification(onWindowMsgNotification cb) => windowMsgNotification += cb;
        public void Remove_CB_onWindowMsgNotification(onWindowMsgNotification cb) => windowMsgNotification -= cb;
        public void Add_CB_onRenderUserChanged(onRenderUserChanged cb) => renderUserChanged += cb;
        public void Remove_CB_onRenderUserChanged(onRenderUserChanged cb) => renderUserChanged -= cb;

        internal void RaiseRenderUserChanged(IVideoRenderElementDotNetWrap element, uint userId) =>
            CZoomSDKeDotNetWrap.Raise(() => renderUserChanged?.Invoke(element, userId));
    }

    internal abstract class VideoRenderElementDotNetWrap : IVideoRenderElementDotNetWrap
    {
        protected readonly CZoomSDKeDotNetWrap sdk;

        internal RECT Rect { get; private set; }
        internal bool Visible { get; private set; }
        internal bool ShowScreenName { get; private set; } = true;

        protected VideoRenderElementDotNetWrap(CZoomSDKeDotNetWrap sdk) => this.sdk = sdk;

        public SDKError Show()
        {
            Visible = true;
            CZoomSDKeDotNetWrap.Log("video element Show");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError SetPos(RECT rc)
        {
            Rect = rc;
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError EnableShowScreenNameOnVideo(bool bShow)
        {
            ShowScreenName = bShow;
            return SDKError.SDKERR_SUCCESS;
        }
    }

    internal class ActiveVideoRenderElementDotNetWrap : VideoRenderElementDotNetWrap, IActiveVideoRenderElementDotNetWrap
    {
        private readonly CustomizedVideoContainerDotNetWrap container;

        internal bool Started { get; private set; }

        internal ActiveVideoRenderElementDotNetWrap(CZoomSDKeDotNetWrap sdk, CustomizedVideoContainerDotNetWrap container) : base(sdk) => this.container = container;

        public SDKError Start()
        {
            Started = true;
            var userId = sdk.MeetingControllers.ActiveVideoUserId;
            CZoomSDKeDotNetWrap.Log($"active video element Start, rendering user {userId}");
            // Only Start reports the rendered user here, and only when the meeting's active video
            // user is not 0; the SDK also reports each later change of the user shown.
            if (userId != 0)
                container.RaiseRenderUserChanged(this, userId);
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError Stop()
        {
            Started = false;
            CZoomSDKeDotNetWrap.Log("active video element Stop");
            return SDKError.SDKERR_SUCCESS;
        }
    }

    internal class NormalVideoRenderElementDotNetWrap : VideoRenderElementDotNetWrap, INormalVideoRenderElementDotNetWrap
    {
        internal uint? SubscribedUserId { get; private set; }

        internal NormalVideoRenderElementDotNetWrap(CZoomSDKeDotNetWrap sdk) : base(sdk) { }

        public SDKError Subscribe(uint userid)
        {
            if (sdk.MeetingControllers.GetUserByUserID(userid) == null)
                return SDKError.SDKERR_INVALID_PARAMETER;
            SubscribedUserId = userid;
            CZoomSDKeDotNetWrap.Log($"user video element Subscribe {userid}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError Unsubscribe(uint userid)
        {
            if (SubscribedUserId != userid)
                return SDKError.SDKERR_INVALID_PARAMETER;
            SubscribedUserId = null;
            CZoomSDKeDotNetWrap.Log($"user video element Unsubscribe {userid}");
            return SDKError.SDKERR_SUCCESS;
        }
    }
}
