namespace ZendaRo.Services.Zoom.Messages
{
    /// <summary>
    /// Kinds of app data sent over the meeting chat.
    /// </summary>
    public enum MsgTypes
    {
        UserIdentity,
        TrainingStats,
        ForcePin,
        TrainingStart,
        TrainingStop
    }
}
