namespace ZendaRo.Services.GalsanorApi.DTOs
{
    /// <summary>
    /// State of a live training on the platform.
    /// </summary>
    public enum LiveTrainingState
    {
        Created,
        Running,
        Stopped,
        /// <summary>
        /// A training stopped over the meeting chat is not running again, as if just created, so
        /// it can start anew.
        /// </summary>
        NotRunning = Created
    }
}
