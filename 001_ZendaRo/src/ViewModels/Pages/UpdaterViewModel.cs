/*
 * Runs the startup update check and shows its progress through four status views in one region. On
 * load it registers the views, subscribes to the updater's download events and starts a quiet
 * check. An available update shows the update view; the other handled results navigate to login
 * with auto-login requested. A download error, a corrupt file or a cancel shows a dialog and then
 * checks again. A finished download starts the installer and shuts the application down, and
 * unloading removes the event handlers.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.AppCenter.Analytics;
using NetSparkleUpdater;
using NetSparkleUpdater.AssemblyAccessors;
using NetSparkleUpdater.Enums;
using NetSparkleUpdater.SignatureVerifiers;
using NLog;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Linq;
using System.Threading.Tasks;
using ZendaRo.Properties;
using ZendaRo.Services.DialogService;
using ZendaRo.Util;
using ZendaRo.Views.Components;
using ZendaRo.Views.Components.Updater;

namespace ZendaRo.ViewModels.Pages
{
  public class UpdaterViewModel
  {
    public const string UpdaterStatusRegionName = "UpdaterStatusRegionName";
    private readonly IRegionManager regionManager;
    private readonly IDialogService dialogService;
    private readonly CheckingUpdateView checkingUpdateView;
    private readonly UpdateAvailableView updateAvailableView;
    private readonly DownloadUpdateView downloadUpdateView;
    private readonly InstallingUpdateView installingUpdateView;
    private readonly SparkleUpdater updater;

    private readonly ILogger logger = LogManager.GetCurrentClassLogger();

    public UpdaterViewModel(IRegionManager regionManager, IDialogService dialogService)
    {
      this.regionManager = regionManager;
      this.dialogService = dialogService;

      LoadedCommand = new DelegateCommand(OnLoaded);
      UnloadedCommand = new DelegateCommand(OnUnloaded);

      // The feed address comes from settings, with each _BrandName_ placeholder replaced by the
      // current brand name.
      var updaterURI = Settings.Default.UpdaterURI.Replace("_BrandName_",AppUtil.BrandName());
      // Signatures are checked against the Ed25519 public key from settings, and in this mode only
      // downloaded software has to verify.
      updater = new SparkleUpdater(updaterURI, new Ed25519Checker(SecurityMode.OnlyVerifySoftwareDownloads, Settings.Default.UpdaterPublicKey, "NetSparkle_Ed25519.pub"))
      {
        LogWriter = new UpdaterLogger(logger),
        Configuration = new SettingsConfiguration(new AssemblyReflectionAccessor(null)),
      };

      // The views are built once and kept, so the same instances are added to the region and
      // activated later. The two views that need the updater get it through their view models.
      checkingUpdateView = new CheckingUpdateView();
      updateAvailableView = new UpdateAvailableView()
        { DataContext = new ViewModels.Components.Updater.UpdateAvailableViewModel(regionManager, updater) };
      downloadUpdateView = new DownloadUpdateView()
        { DataContext = new ViewModels.Components.Updater.DownloadUpdateViewModel(updater) };
      installingUpdateView = new InstallingUpdateView();
    }

    public DelegateCommand UnloadedCommand { get; private set; }
    public DelegateCommand LoadedCommand { get; private set; }

    /// <summary>
    /// All four status views go into one region once (a reloaded page finds them there); ShowView
    /// then switches between them by activation.
    /// </summary>
    private void RegisterViews()
    {
      var updaterRegion = regionManager.Regions[UpdaterStatusRegionName];
      if (updaterRegion.Views.Contains(checkingUpdateView))
        return;

      updaterRegion.Add(checkingUpdateView, "CheckingUpdate");
      updaterRegion.Add(updateAvailableView, "UpdateAvailable");
      updaterRegion.Add(downloadUpdateView, "DownloadUpdate");
      updaterRegion.Add(installingUpdateView, "InstallingUpdate");
    }

    private void OnLoaded()
    {
      RegisterViews();
      updater.DownloadStarted += Updater_DownloadStarted;
      updater.DownloadCanceled += Updater_DownloadCanceled;
      updater.DownloadedFileIsCorrupt += Updater_DownloadedFileIsCorrupt;
      updater.DownloadFinished += Updater_DownloadFinished;
      updater.DownloadHadError += Updater_DownloadHadError;
      // The check starts without being awaited, so loading does not wait for the network.
      TaskUtil.FireAndForgetSafeAsync(CheckForUpdates());
    }

    /// <summary>
    /// The handlers are removed so that a later load, which subscribes again, does not leave each
    /// event handled twice.
    /// </summary>
    private void OnUnloaded()
    {
      updater.DownloadStarted -= Updater_DownloadStarted;
      updater.DownloadCanceled -= Updater_DownloadCanceled;
      updater.DownloadedFileIsCorrupt -= Updater_DownloadedFileIsCorrupt;
      updater.DownloadFinished -= Updater_DownloadFinished;
      updater.DownloadHadError -= Updater_DownloadHadError;
    }

    private void Updater_DownloadStarted(AppCastItem item, string path)
    {
      ShowView(downloadUpdateView);
    }

    /// <summary>
    /// This handler is async void because the event delegate returns void. The status view switches
    /// back and a new check starts only after the dialog task completes.
    /// </summary>
    private async void Updater_DownloadHadError(AppCastItem item, string path, Exception exception)
    {
      await dialogService.ShowDialog(new TextDialog("Download error",
          $"An error occurred while downloading the update ({exception.Message})",
          null, "OK", PackIconKind.Error));
      ShowView(checkingUpdateView);
      TaskUtil.FireAndForgetSafeAsync(CheckForUpdates());
    }

    private async void Updater_DownloadedFileIsCorrupt(AppCastItem item, string path)
    {
      await dialogService.ShowDialog(new TextDialog("Download error", "Downloaded file has invalid signature!", null, "OK", PackIconKind.Error));
      ShowView(checkingUpdateView);
      TaskUtil.FireAndForgetSafeAsync(CheckForUpdates());
    }

    private async void Updater_DownloadCanceled(AppCastItem item, string path)
    {
      await dialogService.ShowDialog(new TextDialog("Download canceled", "Downloaded has been interrupted by user", null, "OK", PackIconKind.Error));
      ShowView(checkingUpdateView);
      TaskUtil.FireAndForgetSafeAsync(CheckForUpdates());
    }

    /// <summary>
    /// Shows the installing view, hands the downloaded file to the updater's installer, and then
    /// shuts the application down.
    /// </summary>
    private void Updater_DownloadFinished(AppCastItem item, string path)
    {
      ShowView(installingUpdateView);

      updater.InstallUpdate(item, path);

      System.Windows.Application.Current.Shutdown();
    }

    /// <summary>
    /// Every active view is deactivated first so that only one status view shows at a time; the
    /// active views are copied first, as deactivating changes them.
    /// </summary>
    private void ShowView(object view)
    {
      var updaterRegion = regionManager.Regions[UpdaterStatusRegionName];
      foreach (var viewItem in updaterRegion.ActiveViews.ToList())
      {
        updaterRegion.Deactivate(viewItem);
      }
      updaterRegion.Activate(view);
    }

    private async Task CheckForUpdates()
    {
      logger.Debug("Starting updater check");

      // A null result changes no status view and causes no navigation.
      UpdateInfo updateInfo = await updater.CheckForUpdatesQuietly();
      if (updateInfo != null)
      {
        switch (updateInfo.Status)
        {
          case UpdateStatus.UpdateAvailable:
            // Only the first offered update is used. The list must not be empty, because item is
            // used without a null check below.
            var item = updateInfo.Updates.FirstOrDefault();
            var pathToPossibleFile = await updater.GetDownloadPathForAppCastItem(item);
            Analytics.TrackEvent("Updater found updates", new System.Collections.Generic.Dictionary<string, string>
            {
              { "Installed", item.AppVersionInstalled },
              { "Update", item.Version },
            });
            if (updateAvailableView.DataContext is ViewModels.Components.Updater.UpdateAvailableViewModel viewModel)
            {
              bool fileExists = false;
              try
              {
                // An earlier download counts only if the file exists and its signature checks as
                // Valid. Any exception during the check leaves AlreadyDownloaded false.
                fileExists = System.IO.File.Exists(pathToPossibleFile) 
                             && (updater.SignatureVerifier.VerifySignatureOfFile(item.DownloadSignature, pathToPossibleFile) == ValidationResult.Valid);
              }
              catch (Exception)
              {
                fileExists = false;
              }

              viewModel.AlreadyDownloaded = fileExists;
              viewModel.UpdateItem = item;
            }
            ShowView(updateAvailableView);
            break;
          // An unavailable, skipped or undetermined result goes on to login with auto-login
          // requested, so the user reaches login either way.
          case UpdateStatus.UpdateNotAvailable:
          case UpdateStatus.UserSkipped:
          case UpdateStatus.CouldNotDetermine:
            Analytics.TrackEvent("Updater no updates", new System.Collections.Generic.Dictionary<string, string>
            {
              { "Status", updateInfo.Status.ToString() },
            });
            regionManager.RequestNavigate("MainWindowRegion",
              nameof(Views.Pages.LoginView),
              new NavigationParameters { { ViewModels.Pages.LoginViewModel.AutoLoginNavigationPropertyName, true } });
            break;
        }
      }
    }
  }
}
