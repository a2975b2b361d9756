using NetSparkleUpdater;
using Prism.Commands;
using Prism.Mvvm;

namespace ZendaRo.ViewModels.Components.Updater
{
    public class DownloadUpdateViewModel : BindableBase
    {
        private readonly SparkleUpdater sparkleUpdater;

        private int downloadPercent;
        private double mbytesReceived, totalMBytesToReceive;
        public DownloadUpdateViewModel(SparkleUpdater sparkleUpdater)
        {
            LoadedCommand = new DelegateCommand(OnLoaded);
            UnloadedCommand = new DelegateCommand(OnUnloaded);

            this.sparkleUpdater = sparkleUpdater;
        }

        #region Commands

        /// <summary>
        /// View unloaded command
        /// </summary>
        public DelegateCommand UnloadedCommand { get; private set; }

        /// <summary>
        /// View loaded command
        /// </summary>
        public DelegateCommand LoadedCommand { get; private set; }
        #endregion


        #region Properties

        /// <summary>
        /// Download progress in percent
        /// </summary>
        public int DownloadPercent
        {
            get { return downloadPercent; }
            set { SetProperty(ref downloadPercent, value); }
        }

        /// <summary>
        /// mbytes already received
        /// </summary>
        public double MBytesReceived
        {
            get { return mbytesReceived; }
            set { SetProperty(ref mbytesReceived, value); }
        }

        /// <summary>
        /// Total mbytes for download
        /// </summary>
        public double TotalMBytesToReceive
        {
            get { return totalMBytesToReceive; }
            set { SetProperty(ref totalMBytesToReceive, value); }
        }
        #endregion


        #region Event handlers
        /// <summary>
        /// Subscribes only while the view is loaded; Unloaded must detach, or the updater keeps
        /// this view model alive and keeps updating it.
        /// </summary>
        private void OnLoaded()
        {
            // sparkleUpdater download event subscription
            sparkleUpdater.DownloadMadeProgress += SparkleUpdater_DownloadMadeProgress;
        }

        private void OnUnloaded()
        {
            // sparkleUpdater download event subscription
            sparkleUpdater.DownloadMadeProgress -= SparkleUpdater_DownloadMadeProgress;
        }

        // download event handler
        private void SparkleUpdater_DownloadMadeProgress(object sender, NetSparkleUpdater.AppCastItem item, NetSparkleUpdater.Events.ItemDownloadProgressEventArgs args)
        {
            // Example: 5,242,880 bytes received gives 5.0 MB; dividing by a double keeps the
            // fractional part.
            DownloadPercent = args.ProgressPercentage;
            // from bytes to megabytes received
            MBytesReceived = args.BytesReceived / (double)(1024 * 1024);
            // from bytes to total megabytes for download
            TotalMBytesToReceive = args.TotalBytesToReceive / (double)(1024 * 1024);
        }
        #endregion
    }
}
