namespace ZendaRo.Models
{
    /// <summary>
    /// What a live training belongs to: a recurrent live training or a club class.
    /// </summary>
    public enum LiveParentType
    {
        RecurrentLiveTraining,
        ClassLiveTraining
    }
}
