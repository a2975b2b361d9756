namespace ZendaRo.Services.Zoom.Events
{
    /// <summary>
    /// Pin state of a user's video; PinnedDisconnecting is the pinned user leaving the meeting.
    /// </summary>
    public enum UserPinnedState
    {
        Pinned,
        Unpinned,
        PinnedDisconnecting
    }
}
