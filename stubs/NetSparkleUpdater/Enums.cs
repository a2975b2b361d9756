// Stand-in for NetSparkleUpdater's enums (NetSparkleUpdater.Enums).
namespace NetSparkleUpdater.Enums
{
    public enum UpdateStatus
    {
        UpdateAvailable,
        UpdateNotAvailable,
        UserSkipped,
        CouldNotDetermine,
    }

    /// <summary>The downloaded update must carry a valid signature; the appcast is not checked.</summary>
    public enum SecurityMode
    {
        OnlyVerifySoftwareDownloads,
    }

    public enum ValidationResult
    {
        Invalid,
        Valid,
    }
}
