/*
 * Backs a page that lists live trainings, lets the user start or join one, and logs out.
 * OnNavigatedTo must run first, because it stores the navigation service, loads the current user,
 * enables commands and starts the list refresh. CanExecuteCommands works as a single busy lock.
 * The refresh, each tile's start action and logout clear it while running and restore it in
 * finally, and both commands observe it. Starting a training initializes the Zoom service on
 * demand and then navigates the main window region to the in-training view.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using ZendaRo.Models;
using ZendaRo.Services.DialogService;
using ZendaRo.Services.LiveTrainings;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.Util;
using ZendaRo.ViewModels.Components;
using ZendaRo.Views.Components;

namespace ZendaRo.ViewModels.Pages
{
    public class TrainingListViewModel : BindableBase, INavigationAware
    {
        private readonly ILogger logger;
        private readonly ILiveTrainingsService liveTrainingsService;
        private readonly IRegionManager regionManager;
        private readonly IUsersService usersService;
        private readonly IZoomService zoomService;
        private readonly IDialogService dialogService;

        private IRegionNavigationService navigationService;

        public TrainingListViewModel(
            ILiveTrainingsService liveTrainingsService,
            IRegionManager regionManager,
            IZoomService zoomService,
            IUsersService usersService,
            IDialogService dialogService)
        {
            logger = LogManager.GetCurrentClassLogger();

            this.regionManager = regionManager;
            this.zoomService = zoomService;
            this.liveTrainingsService = liveTrainingsService;
            this.usersService = usersService;
            this.dialogService = dialogService;

            RefreshLiveTrainingsCommand =
                new DelegateCommand(DoRefreshLiveTrainings)
                .ObservesCanExecute(() => CanExecuteCommands);

            LogoutCommand =
                new DelegateCommand(DoLogout)
                .ObservesCanExecute(() => CanExecuteCommands);
        }

        public DelegateCommand RefreshLiveTrainingsCommand { get; private set; }
        public DelegateCommand LogoutCommand { get; private set; }

        private User currentUser;
        public User CurrentUser
        {
            get => currentUser;
            set => SetProperty(ref currentUser, value);
        }

        private ICollectionView liveTrainings;
        public ICollectionView LiveTrainings
        {
            get => liveTrainings;
            set => SetProperty(ref liveTrainings, value);
        }

        public bool CanExecuteCommands
        {
            get => canExecuteCommands;
            set => SetProperty(ref canExecuteCommands, value);
        }

        private bool canExecuteCommands;
        private bool logoutInProgress;

        /// <summary>
        /// DelegateCommand takes a synchronous action, so the async refresh is started here and its
        /// task handed to the helper instead of being awaited.
        /// </summary>
        private void DoRefreshLiveTrainings() =>
            RefreshLiveTrainingsAsync().FireAndForgetSafeAsync();

        async Task RefreshLiveTrainingsAsync()
        {
            // This is a re-entry guard: a refresh requested while another is still loading returns
            // here without doing anything.
            if (!CanExecuteCommands) return;

            CanExecuteCommands = false;
            try
            {
                UpdateTrainingsList(await liveTrainingsService.LoadLiveTrainings());
            }
            catch (Exception e)
            {
                // Load failures are reported and swallowed. UpdateTrainingsList is skipped, so
                // LiveTrainings keeps its previous view.
                Crashes.TrackError(e);
            }
            finally
            {
                CanExecuteCommands = true;
            }
        }

        void UpdateTrainingsList(IEnumerable<LiveTraining> liveTrainings)
        {
            // A null load result leaves the current list untouched rather than clearing it.
            if (liveTrainings == null) return;

            // This is computed once per load and captured by every tile's predicate. For example,
            // if host training A is live and host training B is not, this is true, so B stays
            // disabled until the next refresh.
            var alreadyHosting =
                liveTrainings.Any(lt => lt.LiveId != null && lt.Role == LiveTrainingRole.Host);

            var trainingsView =
                CollectionViewSource.GetDefaultView(
                    liveTrainings
                        .Select(lt =>
                            new TrainingListTileViewModel(
                                lt,
                                async () =>
                                {
                                    // Tile actions share the page-wide busy flag, so a tap while a
                                    // refresh, logout or another start is running is ignored.
                                    if (!CanExecuteCommands) return;

                                    try
                                    {
                                        CanExecuteCommands = false;
                                        if (!zoomService.IsReady)
                                        {
                                            // Init reports its final outcome through a callback,
                                            // and the completion source turns that callback into
                                            // something the handler can await.
                                            var zoomInitSource = new TaskCompletionSource<ZoomResult>();
                                            var zoomInitResult = zoomService.Init(initResult =>
                                            {
                                                zoomInitSource.SetResult(initResult);
                                            });
                                            // An immediate error from Init is used as it is. Only
                                            // an initial success waits for the callback's result,
                                            // which may still be an error.
                                            if (zoomInitResult.IsSuccess) zoomInitResult = await zoomInitSource.Task;
                                            if (zoomInitResult.IsError)
                                            {
                                                logger.Error("Zoom initialization error {res}", zoomInitResult);
                                                // This error code gets its own message and all
                                                // others get the generic one. Both paths return
                                                // before starting a training, and finally re-enables
                                                // commands.
                                                if (zoomInitResult.Error == "SDKERR_OTHER_SDK_INSTANCE_RUNNING")
                                                {
                                                    await dialogService.ShowDialog(
                                                        new TextDialog(
                                                            "LIVE start error",
                                                            "Another instance of ZendaRo is running. "
                                                            + "Please use the other instance or close it before "
                                                            + "running a new one."));
                                                    return;
                                                }
                                                else
                                                {
                                                    await dialogService.ShowDialog(
                                                        new TextDialog(
                                                            "Internal error",
                                                            "Error initalizing internal video system, "
                                                                + "please restart the application."));
                                                    return;
                                                }
                                            }
                                        }

                                        // A null result means there is nothing to join, so the
                                        // page stays put. Otherwise the main window region
                                        // navigates to the in-training view, with the training
                                        // passed under the Training key.
                                        var training = await liveTrainingsService.StartOrGetJoinData(lt);
                                        if (training != null)
                                            regionManager.RequestNavigate(
                                                "MainWindowRegion", "InTrainingView",
                                                new NavigationParameters {
                                            { "Training", training } });
                                    }
                                    finally
                                    {
                                        CanExecuteCommands = true;
                                    }
                                },
                                () => lt.LiveId != null || !alreadyHosting && lt.Role == LiveTrainingRole.Host)
                            )
                            .ToList()
                    ) as ListCollectionView;

            // GetDefaultView over a List normally yields a ListCollectionView. The as-cast and
            // this check keep the old view otherwise, since CustomSort needs that type.
            if (trainingsView != null)
            {
                trainingsView.CustomSort = new LiveTrainingsListSorter();
                this.LiveTrainings = trainingsView;
            }
        }

        public bool LogoutInProgress
        {
            get => logoutInProgress;
            set => SetProperty(ref logoutInProgress, value);
        }

        private async void DoLogout()
        {
            // Logout is allowed only when the page is not busy and the navigation journal has an
            // entry to go back to.
            if (!CanExecuteCommands || !navigationService.Journal.CanGoBack) return;

            try
            {
                CanExecuteCommands = false;

                // Only a boxed true result proceeds. A result of false, null or a non-bool value
                // from the dialog cancels without logging out.
                if (await dialogService.ShowDialog(new LogoutDialogView()) is bool confirmed && confirmed)
                {
                    await usersService.LogoutUser();

                    regionManager.RequestNavigate(
                        "MainWindowRegion",
                        "LoginView",
                        new NavigationParameters { { "AutoLogin", false } }
                        );
                }
            }
            finally
            {
                CanExecuteCommands = true;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            navigationService = navigationContext.NavigationService;

            CurrentUser = usersService.CurrentUser;

            // The flag starts false, and RefreshLiveTrainingsAsync returns early while it is
            // false, so it must be set before the refresh call.
            CanExecuteCommands = true;

            DoRefreshLiveTrainings();
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Closes whatever dialog is open so it does not outlive the page, for example a logout
            // confirmation or a Zoom error dialog.
            dialogService.CloseDialog();
        }
    }
}
