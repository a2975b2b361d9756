namespace ZendaRo.Services.GalsanorApi.DTOs
{
    /// <summary>
    /// How the user takes part in a class.
    /// </summary>
    public enum ClassParticipantMode
    {
        Local,
        Remote
    }

    /// <summary>
    /// The user's booking state in a class.
    /// </summary>
    public enum ClassParticipantState
    {
        None,
        Participant
    }
}
