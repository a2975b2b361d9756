/*
 * Acts as the view model of the main window. On construction it sets the window title from the
 * running version, upgrades stored user settings when that version differs from the one last
 * saved, and registers the page views with the main region. It also receives the window's closing
 * event through WindowClosingCommand. When the in-training page is current, it keeps the window
 * open and passes control to that page's exit command.
 */
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.ComponentModel;
using System.Linq;
using ZendaRo.Properties;
using ZendaRo.Util;
using ZendaRo.ViewModels.Pages;
using ZendaRo.Views.Pages;
using System.Windows;

namespace ZendaRo.ViewModels
{
    public class ShellViewModel : BindableBase
    {
        public const string MainWindowRegionName = "MainWindowRegion";

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly IRegionManager regionManager;
        private bool isClosingWindowDialogOpen = false;
        private string title;

        public ShellViewModel(IRegionManager regionManager)
        {
            logger.Debug("Creating Shell");
            this.regionManager = regionManager;
            WindowClosingCommand = new DelegateCommand<CancelEventArgs>(OnWindowClosing);
            var version = AppUtil.GetRunningVersion();
            Title = $"{AppUtil.BrandName()} LIVE - v{version.Major}.{version.Minor}";
            logger.Info("CurrentVersion: {version}", version);
            // A missing or unparseable stored version counts as a change, as does any difference
            // in build or revision. Recording and saving the current version afterwards makes the
            // upgrade run once per version.
            if (!Version.TryParse(Settings.Default.Version, out Version settingsVersion) || settingsVersion != version)
            {
                logger.Debug("SettingsVersion: {version}", settingsVersion);
                // There's been an update, so we need to upgrade the settings
                Settings.Default.Upgrade();
                Settings.Default.Version = version.ToString();
                Settings.Default.Save();
                logger.Debug("Settings upgraded");
            }
            RegisterViews();
        }

        #region Properties

        public DelegateCommand<CancelEventArgs> WindowClosingCommand { get; private set; }

        public bool IsClosingWindowDialogOpen
        {
            get => isClosingWindowDialogOpen;
            set { SetProperty(ref isClosingWindowDialogOpen, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
        #endregion

        #region Methods
        private void OnWindowClosing(CancelEventArgs e)
        {
            var activeInTrainingView = GetFirstActiveView<InTrainingView>(MainWindowRegionName, "InTrainingView");

            if (activeInTrainingView?.DataContext is InTrainingViewModel viewModel)
            {
                e.Cancel = true; // Supress window closing until dialog completes
                // The close stays cancelled even when the command cannot execute, so the window
                // remains open in that case.
                if (viewModel.ExitLiveTrainingCommand.CanExecute(true))
                {
                    viewModel.ExitLiveTrainingCommand.Execute(true);
                }
            }
        }

        private T GetFirstActiveView<T>(string regionName, string viewName) where T : class
        {
            var region = regionManager.Regions[regionName];
            // A view is returned only when the region's navigation journal reports viewName as the
            // current page. The entry is compared against a relative Uri built from that name.
            if (region.NavigationService.Journal.CurrentEntry?.Uri == new System.Uri(viewName, UriKind.Relative))
            {
                return region.ActiveViews.FirstOrDefault(av => av is T) as T;
            }
            return null;
        }

        private void RegisterViews()
        {
            regionManager.RegisterViewWithRegion(MainWindowRegionName, typeof(UpdaterView));
            regionManager.RegisterViewWithRegion(MainWindowRegionName, typeof(LoginView));
            regionManager.RegisterViewWithRegion(MainWindowRegionName, typeof(TrainingListView));
            regionManager.RegisterViewWithRegion(MainWindowRegionName, typeof(InTrainingView));
        }
        #endregion
    }
}
