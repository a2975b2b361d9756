namespace ZendaRo.Models
{
    /// <summary>
    /// Video layouts of the training page.
    /// </summary>
    public enum Layout
    {
        Grid,
        Single
    }

    /// <summary>
    /// Tile shown by the single layout: the pinned user or the active speaker.
    /// </summary>
    public enum SingleLayoutTile
    {
        Pinned,
        Active
    }

    /// <summary>
    /// Choice returned by the exit training dialog.
    /// </summary>
    public enum ExitTrainingMode
    {
        LeaveSession,
        EndSession
    }
}
