// Stand-in for NetSparkleUpdater's SparkleUpdater: reads the appcast, downloads and verifies an
// update, and starts its installer.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using NetSparkleUpdater.Configurations;
using NetSparkleUpdater.Enums;
using NetSparkleUpdater.Events;
using NetSparkleUpdater.Interfaces;

namespace NetSparkleUpdater
{
    public class SparkleUpdater
    {
        private WebClient download;

        public SparkleUpdater(string appcastUrl, ISignatureVerifier signatureVerifier)
        {
            AppCastUrl = appcastUrl;
            SignatureVerifier = signatureVerifier;
        }

        public string AppCastUrl { get; set; }
        public ISignatureVerifier SignatureVerifier { get; set; }
        public ILogger LogWriter { get; set; }
        public Configuration Configuration { get; set; }

        public event DownloadEvent DownloadStarted;
        public event DownloadProgressEvent DownloadMadeProgress;
        public event DownloadEvent DownloadFinished;
        public event DownloadErrorEvent DownloadHadError;
        public event DownloadEvent DownloadedFileIsCorrupt;
        public event DownloadEvent DownloadCanceled;

        /// <summary>
        /// Reads the feed and compares its versions with the installed one. Any failure gives
        /// CouldNotDetermine; the newest update being the skipped version gives UserSkipped.
        /// </summary>
        public async Task<UpdateInfo> CheckForUpdatesQuietly()
        {
            try
            {
                Configuration.Reload();
                var installed = Version.Parse(Configuration.InstalledVersion);
                Log("Reading appcast {0} for installed version {1}", AppCastUrl, installed);
                var feed = await Task.Run(() =>
                {
                    using (var client = new WebClient())
                    using (var stream = new MemoryStream(client.DownloadData(AppCastUrl)))
                    {
                        return XDocument.Load(stream);
                    }
                });
                var updates = AppCastItem.Parse(feed, Configuration.InstalledVersion)
                    .Where(i => Version.TryParse(i.Version, out var v) && v > installed)
                    .OrderByDescending(i => Version.Parse(i.Version))
                    .ToList();
                Configuration.TouchCheckTime();
                Log("Appcast gives {0} newer version(s)", updates.Count);
                if (updates.Count == 0)
                {
                    return new UpdateInfo(UpdateStatus.UpdateNotAvailable);
                }

                return new UpdateInfo(updates[0].Version == Configuration.LastVersionSkipped ? UpdateStatus.UserSkipped : UpdateStatus.UpdateAvailable, updates);
            }
            catch (Exception ex)
            {
                Log("Update check failed: {0}", ex.Message);
                return new UpdateInfo(UpdateStatus.CouldNotDetermine);
            }
        }

        /// <summary>Where the item's file is (or will be) downloaded: the temp folder, under the link's file name.</summary>
        public Task<string> GetDownloadPathForAppCastItem(AppCastItem item)
        {
            var name = Path.GetFileName(new Uri(item.DownloadLink).LocalPath);
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                name = "update-" + item.Version;
            }

            return Task.FromResult(Path.Combine(Path.GetTempPath(), "NetSparkleUpdater", name));
        }

        /// <summary>
        /// Downloads the item beside its final path and moves it there once the signature checks;
        /// a file already there with a valid signature finishes at once. Ignored while a download runs.
        /// </summary>
        public async Task InitAndBeginDownload(AppCastItem item)
        {
            if (download != null)
            {
                return;
            }

            var path = await GetDownloadPathForAppCastItem(item);
            if (File.Exists(path) && await IsValid(item, path))
            {
                Log("Update {0} already downloaded to {1}", item.Version, path);
                DownloadFinished?.Invoke(item, path);
                return;
            }

            var partPath = path + ".part";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            download = new WebClient();
            download.DownloadProgressChanged += (sender, e) =>
            {
                var total = e.TotalBytesToReceive > 0 ? e.TotalBytesToReceive : item.UpdateSize;
                var percent = total > 0 ? (int)Math.Min(100, e.BytesReceived * 100 / total) : 0;
                DownloadMadeProgress?.Invoke(this, item, new ItemDownloadProgressEventArgs(percent, e.BytesReceived, total));
            };
            download.DownloadFileCompleted += (sender, e) => OnDownloadCompleted(item, path, partPath, e);
            Log("Downloading {0} to {1}", item.DownloadLink, path);
            DownloadStarted?.Invoke(item, path);
            download.DownloadFileAsync(new Uri(item.DownloadLink), partPath);
        }

        /// <summary>Starts the downloaded installer.</summary>
        public void InstallUpdate(AppCastItem item, string installPath = null)
        {
            var path = installPath ?? GetDownloadPathForAppCastItem(item).Result;
            Log("Starting installer {0}", path);
            // This only starts the downloaded file through the shell and leaves this application
            // running. The library's updater instead runs the installer from a generated script
            // and closes the application.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        private async void OnDownloadCompleted(AppCastItem item, string path, string partPath, AsyncCompletedEventArgs e)
        {
            download.Dispose();
            download = null;
            try
            {
                if (e.Cancelled || e.Error != null)
                {
                    File.Delete(partPath);
                    Log("Download of {0} {1}", item.DownloadLink, e.Cancelled ? "canceled" : "failed: " + e.Error.Message);
                    if (e.Cancelled)
                    {
                        DownloadCanceled?.Invoke(item, path);
                    }
                    else
                    {
                        DownloadHadError?.Invoke(item, path, e.Error);
                    }

                    return;
                }

                var valid = await IsValid(item, partPath);
                File.Delete(path);
                if (!valid)
                {
                    File.Delete(partPath);
                    Log("Downloaded file {0} has an invalid signature", path);
                    DownloadedFileIsCorrupt?.Invoke(item, path);
                    return;
                }

                File.Move(partPath, path);
            }
            catch (Exception ex)
            {
                Log("Download of {0} failed: {1}", item.DownloadLink, ex.Message);
                DownloadHadError?.Invoke(item, path, ex);
                return;
            }

            Log("Downloaded {0}", path);
            DownloadFinished?.Invoke(item, path);
        }

        private async Task<bool> IsValid(AppCastItem item, string path)
        {
            try
            {
                return await Task.Run(() => SignatureVerifier.VerifySignatureOfFile(item.DownloadSignature, path)) == ValidationResult.Valid;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private void Log(string message, params object[] arguments)
        {
            LogWriter?.PrintMessage(message, arguments);
        }
    }
}
