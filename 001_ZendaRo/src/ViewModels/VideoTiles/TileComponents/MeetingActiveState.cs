namespace ZendaRo.ViewModels.VideoTiles.TileComponents
{
    /// <summary>
    /// Indicator that ActiveStateVisibilityConverter decides for.
    /// </summary>
    public enum MeetingActiveState
    {
        IsSpotlighted,
        IsPinned
    }
}
