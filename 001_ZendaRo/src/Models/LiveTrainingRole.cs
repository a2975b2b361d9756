namespace ZendaRo.Models
{
    /// <summary>
    /// The signed-in user's part in a live training.
    /// </summary>
    public enum LiveTrainingRole
    {
        Host,
        Participant
    }
}
