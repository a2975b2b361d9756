// Stand-in for the Zoom meeting SDK's .NET wrapper: the in-meeting controllers (participants, chat,
// audio, video). No meeting server is behind it, so the meeting holds the own user only: it joins
// when the meeting is entered (as host when started) and goes with the meeting. A chat message to
// everyone reaches the sender too, as in a meeting. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZOOM_SDK_DOTNET_WRAP
{
    public enum AudioType { AUDIOTYPE_NONE, AUDIOTYPE_VOIP }
    public enum AudioStatus { Audio_None, Audio_Muted, Audio_UnMuted, Audio_Muted_ByHost, Audio_MutedAll_ByHost }
    public enum VideoStatus { Video_ON, Video_OFF }
    public enum ChatMessageType { CHAT_MESSAGE_TYPE_PUBLIC }
    public enum ChatPriviledge { FT_CHAT_PRIVILEDGE_EVERYONE }

    // Chat status of a meeting: only its type is used.
    public struct NormalMeetingChatStatus { }

    public delegate void onUserJoin(Array lstUserID);
    public delegate void onUserLeft(Array lstUserID);
    public delegate void onLowOrRaiseHandStatusChanged(bool bLow, uint userid);
    public delegate void onHostChangeNotification(uint userId);
    public delegate void onChatMsgNotifcation(IChatMsgInfoDotNetWrap chatMsg);
    public delegate void onUserAudioStatusChange(IUserAudioStatusDotNetWrap[] lstAudioStatusChange);
    public delegate void onUserActiveAudioChange(Array lstActiveAudio);
    public delegate void onUserVideoStatusChange(uint userId, VideoStatus status);

    public interface IMeetingParticipantsControllerDotNetWrap
    {
        uint[] GetParticipantsList();
        IUserInfoDotNetWrap GetUserByUserID(uint userid);
        void Add_CB_onUserJoin(onUserJoin cb);
        void Remove_CB_onUserJoin(onUserJoin cb);
        void Add_CB_onUserLeft(onUserLeft cb);
        void Remove_CB_onUserLeft(onUserLeft cb);
        void Add_CB_onLowOrRaiseHandStatusChanged(onLowOrRaiseHandStatusChanged cb);
        void Remove_CB_onLowOrRaiseHandStatusChanged(onLowOrRaiseHandStatusChanged cb);
        void Add_CB_onHostChangeNotification(onHostChangeNotification cb);
        void Remove_CB_onHostChangeNotification(onHostChangeNotification cb);
    }

    public interface IUserInfoDotNetWrap
    {
        uint GetUserID();
        string GetUserNameW();
        bool IsMySelf();
        bool IsHost();
        bool IsAudioMuted();
        bool IsVideoOn();
        bool IsRaiseHand();
        AudioType GetAudioJoinType();
    }

    public interface IMeetingChatControllerDotNetWrap
    {
        SDKError SendChatMsgTo(string content, uint receiver, ChatMessageType type);
        SDKError SetParticipantsChatPriviledge(ChatPriviledge privilege);
        void Add_CB_onChatMsgNotifcation(onChatMsgNotifcation cb);
        void Remove_CB_onChatMsgNotifcation(onChatMsgNotifcation cb);
    }

    public interface IChatMsgInfoDotNetWrap
    {
        uint GetSenderUserId();
        string GetContent();
    }

    public interface IMeetingAudioControllerDotNetWrap
    {
        SDKError JoinVoip();
        SDKError MuteAudio(uint userid, bool allowUnmuteBySelf);
        SDKError UnMuteAudio(uint userid);
        bool CanUnMuteBySelf();
        SDKError EnablePlayChimeWhenEnterOrExit(bool bEnable);
        SDKError EnableMuteOnEntry(bool bEnable, bool allowUnmuteBySelf);
        void Add_CB_onUserAudioStatusChange(onUserAudioStatusChange cb);
        void Remove_CB_onUserAudioStatusChange(onUserAudioStatusChange cb);
        void Add_CB_onUserActiveAudioChange(onUserActiveAudioChange cb);
        void Remove_CB_onUserActiveAudioChange(onUserActiveAudioChange cb);
    }

    public interface IUserAudioStatusDotNetWrap
    {
        uint GetUserId();
        AudioStatus GetStatus();
        AudioType GetAudioType();
    }

    public interface IMeetingVideoControllerDotNetWrap
    {
        SDKError MuteVideo();
        SDKError UnmuteVideo();
        SDKError SpotlightVideo(uint userid);
        SDKError UnSpotlightVideo(uint userid);
        void Add_CB_onUserVideoStatusChange(onUserVideoStatusChange cb);
        void Remove_CB_onUserVideoStatusChange(onUserVideoStatusChange cb);
    }

    internal class UserInfoDotNetWrap : IUserInfoDotNetWrap, IUserAudioStatusDotNetWrap
    {
        internal uint Id;
        internal string Name;
        internal bool Myself, Host, AudioMuted, VideoOn;
        internal AudioType AudioJoinType;
        internal AudioStatus Status;

        public uint GetUserID() => Id;
        public uint GetUserId() => Id;
        public string GetUserNameW() => Name;
        public bool IsMySelf() => Myself;
        public bool IsHost() => Host;
        public bool IsAudioMuted() => AudioMuted;
        public bool IsVideoOn() => VideoOn;
        public bool IsRaiseHand() => false; // nobody raises a hand here
        public AudioType GetAudioJoinType() => AudioJoinType;
        public AudioType GetAudioType() => AudioJoinType;
        public AudioStatus GetStatus() => Status;
    }

    internal class ChatMsgInfoDotNetWrap : IChatMsgInfoDotNetWrap
    {
        private readonly uint sender;
        private readonly string content;

        internal ChatMsgInfoDotNetWrap(uint sender, string content)
        {
            this.sender = sender;
            this.content = content;
        }

        public uint GetSenderUserId() => sender;
        public string GetContent() => content;
    }

    internal class MeetingControllersDotNetWrap : IMeetingParticipantsControllerDotNetWrap, IMeetingChatControllerDotNetWrap, IMeetingAudioControllerDotNetWrap, IMeetingVideoControllerDotNetWrap
    {
        /// <summary>
        /// Every meeting gives the own user this same ID. In the SDK, user IDs are assigned by the
        /// meeting.
        /// </summary>
        internal const uint OwnUserId = 16778240;

        private readonly List<UserInfoDotNetWrap> users = new List<UserInfoDotNetWrap>();
        private onUserJoin userJoin;
        private onUserLeft userLeft;
        private onLowOrRaiseHandStatusChanged lowOrRaiseHandStatusChanged;
        private onHostChangeNotification hostChangeNotification;
        private onChatMsgNotifcation chatMsgNotifcation;
        private onUserAudioStatusChange userAudioStatusChange;
        private onUserActiveAudioChange userActiveAudioChange;
        private onUserVideoStatusChange userVideoStatusChange;

        internal ChatPriviledge? ChatPrivilege { get; private set; }
        internal bool PlayChimeWhenEnterOrExit { get; private set; } = true;
        internal bool MuteOnEntry { get; private set; }
        internal bool UnmuteBySelfAllowed { get; private set; } = true;
        internal uint? SpotlightedUserId { get; private set; }

        private UserInfoDotNetWrap Own => users.FirstOrDefault(u => u.Myself);
        private bool InMeeting => Own != null;

        /// <summary>The user whose video the active video shows.</summary>
        internal uint ActiveVideoUserId => SpotlightedUserId ?? Own?.Id ?? 0;

        /// <summary>The own user is in the meeting from here on; called before INMEETING is raised.</summary>
        internal void Enter(string userName, bool host, bool videoOff, bool audioOff, bool autoJoinAudio)
        {
            users.Clear();
            SpotlightedUserId = null;
            users.Add(new UserInfoDotNetWrap
            {
                Id = OwnUserId,
                Name = userName,
                Myself = true,
                Host = host,
                AudioMuted = audioOff,
                VideoOn = !videoOff,
                AudioJoinType = autoJoinAudio ? AudioType.AUDIOTYPE_VOIP : AudioType.AUDIOTYPE_NONE,
                Status = audioOff ? AudioStatus.Audio_Muted : AudioStatus.Audio_UnMuted,
            });
        }

        /// <summary>
        /// Raised after INMEETING: the own user joins, its audio and video state are reported, and a
        /// started meeting makes it the host.
        /// </summary>
        internal void Joined()
        {
            var own = Own;
            CZoomSDKeDotNetWrap.Log($"user {own.Id} joined as {own.Name}");
            CZoomSDKeDotNetWrap.Raise(() => userJoin?.Invoke(new[] { own.Id }));
            if (own.AudioJoinType != AudioType.AUDIOTYPE_NONE)
                RaiseAudioStatus(new[] { own });
            var video = own.VideoOn ? VideoStatus.Video_ON : VideoStatus.Video_OFF;
            CZoomSDKeDotNetWrap.Raise(() => userVideoStatusChange?.Invoke(own.Id, video));
            if (own.Host)
                CZoomSDKeDotNetWrap.Raise(() => hostChangeNotification?.Invoke(own.Id));
        }

        internal void Left()
        {
            users.Clear();
            SpotlightedUserId = null;
        }

        public uint[] GetParticipantsList() => users.Select(u => u.Id).ToArray();
        public IUserInfoDotNetWrap GetUserByUserID(uint userid) => users.FirstOrDefault(u => u.Id == userid);

        public void Add_CB_onUserJoin(onUserJoin cb) => userJoin += cb;
        public void Remove_CB_onUserJoin(onUserJoin cb) => userJoin -= cb;
        public void Add_CB_onUserLeft(onUserLeft cb) => userLeft += cb;
        public void Remove_CB_onUserLeft(onUserLeft cb) => userLeft -= cb;
        public void Add_CB_onLowOrRaiseHandStatusChanged(onLowOrRaiseHandStatusChanged cb) => lowOrRaiseHandStatusChanged += cb;
        public void Remove_CB_onLowOrRaiseHandStatusChanged(onLowOrRaiseHandStatusChanged cb) => lowOrRaiseHandStatusChanged -= cb;
        public void Add_CB_onHostChangeNotification(onHostChangeNotification cb) => hostChangeNotification += cb;
        public void Remove_CB_onHostChangeNotification(onHostChangeNotification cb) => hostChangeNotification -= cb;
        public void Add_CB_onChatMsgNotifcation(onChatMsgNotifcation cb) => chatMsgNotifcation += cb;
        public void Remove_CB_onChatMsgNotifcation(onChatMsgNotifcation cb) => chatMsgNotifcation -= cb;
        public void Add_CB_onUserAudioStatusChange(onUserAudioStatusChange cb) => userAudioStatusChange += cb;
        public void Remove_CB_onUserAudioStatusChange(onUserAudioStatusChange cb) => userAudioStatusChange -= cb;
        public void Add_CB_onUserActiveAudioChange(onUserActiveAudioChange cb) => userActiveAudioChange += cb;
        public void Remove_CB_onUserActiveAudioChange(onUserActiveAudioChange cb) => userActiveAudioChange -= cb;
        public void Add_CB_onUserVideoStatusChange(onUserVideoStatusChange cb) => userVideoStatusChange += cb;
        public void Remove_CB_onUserVideoStatusChange(onUserVideoStatusChange cb) => userVideoStatusChange -= cb;

        public SDKError SendChatMsgTo(string content, uint receiver, ChatMessageType type)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            if (string.IsNullOrEmpty(content) || (receiver != 0 && GetUserByUserID(receiver) == null))
                return SDKError.SDKERR_INVALID_PARAMETER;
            var sender = Own.Id;
            CZoomSDKeDotNetWrap.Log($"SendChatMsgTo {receiver} {type}: {content}");
            // The message reaches only this process's own chat callback, because no other
            // participant exists. The SDK sends it through the meeting server.
            CZoomSDKeDotNetWrap.Raise(() => chatMsgNotifcation?.Invoke(new ChatMsgInfoDotNetWrap(sender, content)));
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError SetParticipantsChatPriviledge(ChatPriviledge privilege)
        {
            if (Own?.Host != true)
                return SDKError.SDKERR_NO_PERMISSION;
            ChatPrivilege = privilege;
            CZoomSDKeDotNetWrap.Log($"SetParticipantsChatPriviledge {privilege}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError JoinVoip()
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            // Only the join type changes and no audio device is opened. The SDK connects computer
            // audio here.
            Own.AudioJoinType = AudioType.AUDIOTYPE_VOIP;
            CZoomSDKeDotNetWrap.Log("JoinVoip");
            RaiseAudioStatus(new[] { Own });
            return SDKError.SDKERR_SUCCESS;
        }

        /// <summary>User 0 mutes everyone but the host, which needs the host role, as muting others does.</summary>
        public SDKError MuteAudio(uint userid, bool allowUnmuteBySelf)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            if (userid != Own.Id && !Own.Host)
                return SDKError.SDKERR_NO_PERMISSION;
            // The own user is the only one in the list. So user 0 mutes it only when it is not
            // host, and mutes nobody when it is. The SDK mutes the other participants.
            var targets = userid == 0 ? users.Where(u => !u.Host).ToArray() : users.Where(u => u.Id == userid).ToArray();
            if (userid != 0 && targets.Length == 0)
                return SDKError.SDKERR_INVALID_PARAMETER;
            foreach (var user in targets)
            {
                user.AudioMuted = true;
                user.Status = userid == 0 ? AudioStatus.Audio_MutedAll_ByHost : user.Myself ? AudioStatus.Audio_Muted : AudioStatus.Audio_Muted_ByHost;
            }
            if (userid != Own.Id)
                UnmuteBySelfAllowed = allowUnmuteBySelf;
            CZoomSDKeDotNetWrap.Log($"MuteAudio {userid}");
            RaiseAudioStatus(targets);
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError UnMuteAudio(uint userid)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            var user = users.FirstOrDefault(u => u.Id == userid);
            if (user == null)
                return SDKError.SDKERR_INVALID_PARAMETER;
            if (!user.Myself || (!Own.Host && !UnmuteBySelfAllowed))
                return SDKError.SDKERR_NO_PERMISSION;
            user.AudioMuted = false;
            user.Status = AudioStatus.Audio_UnMuted;
            CZoomSDKeDotNetWrap.Log($"UnMuteAudio {userid}");
            RaiseAudioStatus(new[] { user });
            return SDKError.SDKERR_SUCCESS;
        }

        public bool CanUnMuteBySelf() => InMeeting && (Own.Host || UnmuteBySelfAllowed);

        public SDKError EnablePlayChimeWhenEnterOrExit(bool bEnable)
        {
            // Only stored. The SDK plays its chime when users enter or leave.
            PlayChimeWhenEnterOrExit = bEnable;
            CZoomSDKeDotNetWrap.Log($"EnablePlayChimeWhenEnterOrExit {bEnable}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError EnableMuteOnEntry(bool bEnable, bool allowUnmuteBySelf)
        {
            if (Own?.Host != true)
                return SDKError.SDKERR_NO_PERMISSION;
            // Only stored, because nobody else ever enters to be muted. The SDK mutes participants
            // as they join.
            MuteOnEntry = bEnable;
            UnmuteBySelfAllowed = allowUnmuteBySelf;
            CZoomSDKeDotNetWrap.Log($"EnableMuteOnEntry {bEnable} {allowUnmuteBySelf}");
            return SDKError.SDKERR_SUCCESS;
        }

        private void RaiseAudioStatus(UserInfoDotNetWrap[] changed)
        {
            if (changed.Length > 0)
                CZoomSDKeDotNetWrap.Raise(() => userAudioStatusChange?.Invoke(changed.ToArray<IUserAudioStatusDotNetWrap>()));
        }

        public SDKError MuteVideo() => SetOwnVideo(false);
        public SDKError UnmuteVideo() => SetOwnVideo(true);

        private SDKError SetOwnVideo(bool on)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            var own = Own;
            own.VideoOn = on;
            CZoomSDKeDotNetWrap.Log(on ? "UnmuteVideo" : "MuteVideo");
            CZoomSDKeDotNetWrap.Raise(() => userVideoStatusChange?.Invoke(own.Id, on ? VideoStatus.Video_ON : VideoStatus.Video_OFF));
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError SpotlightVideo(uint userid)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            if (!Own.Host)
                return SDKError.SDKERR_NO_PERMISSION;
            if (GetUserByUserID(userid) == null)
                return SDKError.SDKERR_INVALID_PARAMETER;
            // Only the ID is kept, and ActiveVideoUserId reads it. The SDK spotlights that user's
            // video for everyone in the meeting.
            SpotlightedUserId = userid;
            CZoomSDKeDotNetWrap.Log($"SpotlightVideo {userid}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError UnSpotlightVideo(uint userid)
        {
            if (!InMeeting)
                return SDKError.SDKERR_WRONG_USEAGE;
            if (!Own.Host)
                return SDKError.SDKERR_NO_PERMISSION;
            if (SpotlightedUserId != userid)
                return SDKError.SDKERR_INVALID_PARAMETER;
            SpotlightedUserId = null;
            CZoomSDKeDotNetWrap.Log($"UnSpotlightVideo {userid}");
            return SDKError.SDKERR_SUCCESS;
        }
    }
}
