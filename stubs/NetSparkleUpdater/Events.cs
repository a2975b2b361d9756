// Stand-in for NetSparkleUpdater's download events (NetSparkleUpdater.Events).
using System;

namespace NetSparkleUpdater.Events
{
    public delegate void DownloadEvent(AppCastItem item, string path);

    public delegate void DownloadErrorEvent(AppCastItem item, string path, Exception exception);

    public delegate void DownloadProgressEvent(object sender, AppCastItem item, ItemDownloadProgressEventArgs args);

    public class ItemDownloadProgressEventArgs : EventArgs
    {
        public ItemDownloadProgressEventArgs(int progressPercentage, long bytesReceived, long totalBytesToReceive)
        {
            ProgressPercentage = progressPercentage;
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalBytesToReceive;
        }

        public int ProgressPercentage { get; }
        public long BytesReceived { get; }
        public long TotalBytesToReceive { get; }
    }
}
