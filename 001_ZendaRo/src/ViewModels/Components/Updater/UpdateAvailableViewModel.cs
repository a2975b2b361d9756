/*
 * Backs the update-available prompt: installing hands the chosen AppCastItem to the NetSparkle
 * updater to download and install, while reminding later navigates the main window region back to
 * the login view with auto-login requested. The button label, and a lowercase copy of it, follow
 * whether the update is already downloaded.
 */
using NetSparkleUpdater;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace ZendaRo.ViewModels.Components.Updater
{
    public class UpdateAvailableViewModel : BindableBase
    {
        private readonly IRegionManager regionManager;
        private readonly SparkleUpdater sparkleUpdater;

        private bool alreadyDownloaded;
        private string buttonText, operationText;
        private AppCastItem updateItem;

        public UpdateAvailableViewModel(IRegionManager regionManager, SparkleUpdater sparkleUpdater)
        {
            InstallCommand = new DelegateCommand(OnInstall);
            RemindLaterCommand = new DelegateCommand(OnRemindLater);

            this.regionManager = regionManager;
            this.sparkleUpdater = sparkleUpdater;

            // Set directly because the field starts false, so the AlreadyDownloaded setter would
            // not run for a false assignment.
            ButtonText = "Download and Install";
            OperationText = ButtonText.ToLower();
        }

        #region Commands

        /// <summary>
        /// Download and install action command
        /// </summary>
        public DelegateCommand InstallCommand { get; private set; }

        /// <summary>
        /// Remind me later action command
        /// </summary>
        public DelegateCommand RemindLaterCommand { get; private set; }


        #endregion


        #region Properties

        /// <summary>
        /// Flag if the update is already downloaded
        /// </summary>
        public bool AlreadyDownloaded
        {
            get { return alreadyDownloaded; }
            set
            {
                // Texts are rebuilt only when the value actually changes, since SetProperty
                // returns false for an equal value.
                if (SetProperty(ref alreadyDownloaded, value))
                {
                    ButtonText = value ? "Install" : "Download and Install";
                    OperationText = ButtonText.ToLower();
                }
            }
        }

        public string ButtonText
        {
            get { return buttonText; }
            set { SetProperty(ref buttonText, value); }
        }

        public string OperationText
        {
            get { return operationText; }
            set
            {
                SetProperty(ref operationText, value);
            }
        }


        public AppCastItem UpdateItem
        {
            get { return updateItem; }
            set { SetProperty(ref updateItem, value); }
        }

        #endregion


        #region Command implementation
        private void OnInstall()
        {
            // UpdateItem must be set before this runs; it is passed to the updater as given.
            sparkleUpdater.InitAndBeginDownload(UpdateItem);
        }

        private void OnRemindLater()
        {
            // Leaves the prompt without calling the updater, passing AutoLogin=true in the
            // navigation parameters.
            regionManager.RequestNavigate("MainWindowRegion", "LoginView", new NavigationParameters { { "AutoLogin", true } });
        }
        #endregion
    }
}
