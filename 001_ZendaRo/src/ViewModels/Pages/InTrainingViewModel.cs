/*
 * Runs the live training page: on navigation it joins the video meeting as participant or host,
 * using the training passed in the navigation parameters, and on leaving the page it leaves the
 * session. When the view loads, it puts a grid layout and a single-tile layout into a region and
 * subscribes to meeting and platform events from the event aggregator; unloading stops the timers
 * and undoes each subscription. Those events maintain a dictionary of participant data keyed by
 * meeting user id, which decides which tiles are hidden, pinned, spotlighted or listed in the
 * grid. Two dispatcher timers refresh the elapsed training time and, for hosts, report presence to
 * the API.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ZendaRo.Models;
using ZendaRo.Services.DialogService;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.Services.Zoom.Events;
using ZendaRo.Util;
using ZendaRo.ViewModels.Components;
using ZendaRo.ViewModels.VideoTiles;
using ZendaRo.ViewModels.VideoTiles.TileComponents;
using ZendaRo.Views.Components;
using ZendaRo.Views.Layouts;
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.ViewModels.Pages
{
    /// <summary>
    /// Prism calls OnNavigatedTo and OnNavigatedFrom through INavigationAware, while event
    /// subscriptions hang on the separate LoadedCommand and UnloadedCommand, so the two lifetimes
    /// are handled apart.
    /// </summary>
    public class InTrainingViewModel : BindableBase, INavigationAware
    {
        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand UnloadedCommand { get; private set; }
        public DelegateCommand SelectLayoutCommand { get; private set; }
        public DelegateCommand SwitchToGridLayoutCommand { get; private set; }
        public DelegateCommand SwitchToSingleLayoutCommand { get; private set; }
        public DelegateCommand NextCameraCommand { get; private set; }
        /// <summary>
        /// The nullable flag asks for the whole application to shut down once the meeting has
        /// ended; null is treated as false.
        /// </summary>
        public DelegateCommand<bool?> ExitLiveTrainingCommand { get; private set; }
        public DelegateCommand PagePrevCommand { get; set; }
        public DelegateCommand PageNextCommand { get; set; }
        /// <summary>
        /// Writes the grid's current page size back to user settings, where the constructor reads
        /// it on the next start.
        /// </summary>
        public DelegateCommand MaxGridCellsChangedCommand { get; set; }

        /// <summary>
        /// The two layouts a user can pick; choosing one sets SelectedLayout, which SelectLayout
        /// turns into a switch of the active region view.
        /// </summary>
        public IEnumerable<LayoutSelectionItem> Layouts { get; private set; } = new[]
        {
            new LayoutSelectionItem()
            {
                IconKind = PackIconKind.ViewGrid,
                Layout = Layout.Grid
            },
            new LayoutSelectionItem()
            {
                IconKind = PackIconKind.Play,
                Layout = Layout.Single
            }
        };

        /// <summary>
        /// Key under which OnNavigatedTo expects a RunningLiveTraining in the navigation
        /// parameters.
        /// </summary>
        public const string TrainingNavigationPropertyName = "Training";
        /// <summary>
        /// Region that holds both layout views; CreateLayouts adds them under the names "VideoGrid"
        /// and "ActiveVideo", and the switch methods toggle which one is active.
        /// </summary>
        public const string VideoRegionName = "VideoRegion";

        private readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator eventAggregator;
        private readonly IZoomService zoomService;
        private readonly IUsersService usersService;
        private readonly IGalsanorApiService galsanorApiService;
        private readonly IRegionManager regionManager;
        private readonly IDialogService dialogService;
        private readonly DispatcherTimer trainingUpdateTimer;
        private readonly DispatcherTimer presenceUpdateTimer;

        private IRegionNavigationService navigationService;
        /// <summary>
        /// Taken by the join and leave handlers, which both rewrite participantsData and the grid's
        /// items.
        /// </summary>
        private readonly object tilesLock = new object();
        /// <summary>
        /// activeTile follows the participant whose video is active, and pinnedTile shows the
        /// pinned participant; singleLayout displays one of the two at a time.
        /// </summary>
        private readonly ActiveTileViewModel activeTile;
        private readonly UserTileViewModel pinnedTile;
        private readonly SingleLayoutView singleLayout;

        private GridLayoutView gridLayout;
        private AppUserMeetingData appUserMeetingData;
        private RunningLiveTraining liveTraining;
        private InfoBarViewModel infoBar;
        private TrainingBarViewModel trainingBar;
        private ControlsViewModel controls;
        private Layout? selectedLayout;
        /// <summary>
        /// Pinned is the starting mode, so the single layout shows the pinned tile until the mode
        /// changes.
        /// </summary>
        private SingleLayoutTile singleLayoutMode = SingleLayoutTile.Pinned;
        /// <summary>
        /// Set by ExitLiveTraining and read when the meeting ends or fails, to decide whether the
        /// application shuts down.
        /// </summary>
        private bool exitAndTerminate = false;

        /// <summary>
        /// Blocks a second exit dialog; cleared when the dialog is cancelled, when ending or
        /// leaving fails, and in OnNavigatedFrom.
        /// </summary>
        private bool isExitInProgress;
        /// <summary>
        /// True from a successful join request or a reconnect until the meeting reaches the
        /// in-meeting state, or until it disconnects, fails or ends.
        /// </summary>
        private bool isConnecting;

        public InTrainingViewModel(
            IEventAggregator eventAggregator,
            IContainerExtension container,
            IZoomService zoomService,
            IGalsanorApiService galsanorApiService,
            IUsersService usersService,
            IRegionManager regionManager,
            IDialogService dialogService,
            AppUserMeetingData appUserMeetingData)
        {
            this.eventAggregator = eventAggregator;
            this.zoomService = zoomService;
            this.usersService = usersService;
            this.galsanorApiService = galsanorApiService;
            this.regionManager = regionManager;
            this.dialogService = dialogService;
            AppUserMeetingData = appUserMeetingData;

            // A 200 ms tick keeps the displayed duration close to the second without a separate
            // clock.
            trainingUpdateTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(200),
            };
            trainingUpdateTimer.Tick += TrainingUpdateTimer_Tick;

            // Presence is only sent while hosting; the timer is started in the in-meeting status
            // handler and stopped on disconnect or unload.
            presenceUpdateTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMinutes(5),
            };
            presenceUpdateTimer.Tick += PresenceUpdateTimer_Tick;

            // Both tiles start with no participant data; pin and active video events fill them in
            // later.
            activeTile = new ActiveTileViewModel(zoomService, usersService, null, appUserMeetingData)
            {
                Started = true
            };
            pinnedTile = new UserTileViewModel(zoomService, usersService, null, appUserMeetingData);
            InfoBar = new InfoBarViewModel(zoomService, usersService, null, appUserMeetingData);
            TrainingBar = new TrainingBarViewModel(galsanorApiService, zoomService, usersService, dialogService, appUserMeetingData);
            Controls = new ControlsViewModel(zoomService, eventAggregator, dialogService, appUserMeetingData);

            LoadedCommand = new DelegateCommand(OnLoaded);
            UnloadedCommand = new DelegateCommand(OnUnloaded);

            // Paging of the grid is restored from the saved MaxGridSize setting, which
            // OnMaxGridCellsChanged updates.
            GridLayout = container.Resolve<GridLayoutView>();
            GridLayout.MaxItemsPerPage = ZendaRo.Properties.Settings.Default.MaxGridSize;

            singleLayout = container.Resolve<SingleLayoutView>();

            MaxGridCellsChangedCommand = new DelegateCommand(OnMaxGridCellsChanged);
            // ObservesProperty re-runs the CanExecute checks whenever GridLayout's Page or
            // LastPage raise change notifications, so the paging buttons enable and disable
            // without explicit RaiseCanExecuteChanged calls.
            PagePrevCommand = new DelegateCommand(OnPagePrev, CanPagePrev).ObservesProperty<int>(() => GridLayout.Page);
            PageNextCommand = new DelegateCommand(OnPageNext, CanPageNext)
                .ObservesProperty<int>(() => GridLayout.Page)
                .ObservesProperty<int>(() => GridLayout.LastPage);

            SelectLayoutCommand = new DelegateCommand(SelectLayout);
            SwitchToGridLayoutCommand = new DelegateCommand(SwitchToGridLayout);
            SwitchToSingleLayoutCommand = new DelegateCommand(SwitchToSingleLayout);
            NextCameraCommand = new DelegateCommand(NextCamera);
            // Only IsExitInProgress is observed; the other input, navigationService, is not a
            // notifying property, so OnNavigatedTo raises CanExecuteChanged itself once the
            // service is known.
            ExitLiveTrainingCommand = new DelegateCommand<bool?>(ExitLiveTraining, CanExitLiveTraining).ObservesProperty(() => IsExitInProgress);
        }

        public GridLayoutView GridLayout
        {
            get => gridLayout;
            set => SetProperty(ref gridLayout, value);
        }

        public AppUserMeetingData AppUserMeetingData
        {
            get => appUserMeetingData;
            set => SetProperty(ref appUserMeetingData, value);
        }

        public RunningLiveTraining LiveTraining
        {
            get => liveTraining;
            set => SetProperty(ref liveTraining, value);
        }

        public InfoBarViewModel InfoBar
        {
            get => infoBar;
            set => SetProperty(ref infoBar, value);
        }

        public TrainingBarViewModel TrainingBar
        {
            get => trainingBar;
            set => SetProperty(ref trainingBar, value);
        }

        public ControlsViewModel Controls
        {
            get => controls;
            set => SetProperty(ref controls, value);
        }

        public Layout? SelectedLayout
        {
            get => selectedLayout;
            set => SetProperty(ref selectedLayout, value);
        }

        public SingleLayoutTile SingleLayoutTileMode
        {
            get => singleLayoutMode;
            // The callback runs only when the value actually changes, and it swaps the tile shown
            // in the single layout.
            set => SetProperty(ref singleLayoutMode, value, OnSingleLayoutTileChanged);
        }

        /// <summary>
        /// The terminate flag plays no part here; the command is disabled before navigation, since
        /// navigationService is still null, and whenever there is no page to go back to.
        /// </summary>
        private bool CanExitLiveTraining(bool? terminateAtExit)
        {
            return !IsExitInProgress && navigationService?.Journal.CanGoBack == true;
        }

        public bool IsExitInProgress
        {
            get => isExitInProgress;
            set => SetProperty(ref isExitInProgress, value);
        }

        public bool IsConnecting
        {
            get => isConnecting;
            set => SetProperty(ref isConnecting, value);
        }

        #region INavigationAware implementation

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Analytics.TrackEvent("Training page navigated to");

            // Kept for the journal GoBack that the status handler performs when the meeting ends
            // or fails.
            navigationService = navigationContext.NavigationService;

            // CanExitLiveTraining depends on the navigation service just assigned, which nothing
            // observes.
            ExitLiveTrainingCommand.RaiseCanExecuteChanged();

            // Paired with AllowSleep in OnNavigatedFrom, so the machine stays awake only while
            // this page is shown.
            TaskUtil.PreventSleep();

            // The as-cast yields null for a missing or wrongly typed parameter; Connect then
            // returns its default failure and the error dialog below is shown.
            LiveTraining = navigationContext.Parameters[TrainingNavigationPropertyName] as RunningLiveTraining;

            var res = Connect();
            if (res.IsError)
            {
                // The dialog is fired and forgotten so the navigation callback returns without
                // waiting for the user to close it.
                dialogService.ShowDialog(
                    new TextDialog(
                        "Connection error", 
                        res.Error, 
                        iconKind: PackIconKind.AlertCircleOutline)).FireAndForgetSafeAsync();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for navigation whose parameter is a
            // LiveTraining instead of creating a new view model.
            return navigationContext.Parameters[TrainingNavigationPropertyName] is LiveTraining;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // The session is left only while it is still live; the failed and ended states are
            // what trigger GoBack in OnMeetingStatusChanged, which leads here.
            var meetingStatus = zoomService.GetMeetingStatus();
            if (meetingStatus != MeetingStatus.MEETING_STATUS_FAILED && meetingStatus != MeetingStatus.MEETING_STATUS_ENDED)
            {
                zoomService.LeaveSession();
            }

            // Resets the exit guard for a later visit and closes any dialog still open, such as
            // the exit confirmation.
            IsExitInProgress = false;
            dialogService.CloseDialog();

            TaskUtil.AllowSleep();

            Analytics.TrackEvent("Training page navigated from");
        }

        #endregion

        private void TrainingUpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateTrainingDuration();
        }

        private void UpdateTrainingDuration()
        {
            // Elapsed time is recomputed from the start stamp on each call, e.g. a start at
            // 10:00:00 UTC read at 10:05:30 gives 00:05:30; LiveTraining must be set.
            TrainingBar.TrainingDuration = DateTime.UtcNow - LiveTraining.TrainingStartedAtUtc;
        }

        private void StartTrainingTimer()
        {
            // Updating once before starting the timer avoids showing a stale value for the first
            // 200 ms.
            UpdateTrainingDuration();
            trainingUpdateTimer.Start();
            TrainingBar.IsTrainingStarted = true;
        }

        /// <summary>
        /// Async void command handler: it asks the user how to exit, then ends the session for
        /// everyone or just leaves it. When that call succeeds, IsExitInProgress stays true; the
        /// meeting status change that follows navigates back, and OnNavigatedFrom clears it.
        /// </summary>
        private async void ExitLiveTraining(bool? exitAndTerminate)
        {
            // Repeats the CanExecute test because Execute can be reached without the command's
            // enabled state being checked.
            if (!IsExitInProgress && navigationService.Journal.CanGoBack)
            {
                IsExitInProgress = true;

                // The dialog is told whether the app user is host; a result that is not an
                // ExitTrainingMode, such as a dismissed dialog, takes the else branch and
                // re-enables exit.
                var mode = await dialogService.ShowDialog(new ExitTrainingDialogView(AppUserMeetingData.IsHost));
                if (mode is ExitTrainingMode exitMode)
                {
                    switch (exitMode)
                    {
                        case ExitTrainingMode.EndSession:
                            // Stored for the ended or failed status handler, which shuts down the
                            // application when it is set.
                            this.exitAndTerminate = exitAndTerminate ?? false;
                            Analytics.TrackEvent("Ending session");
                            // The API identifies the training by the decimal text of the meeting
                            // number; when the number can't be read, the API call is skipped, but
                            // the session is still ended.
                            var getMeetingIdRes = zoomService.GetMeetingNumber(out ulong meetingNumber);
                            if (getMeetingIdRes.IsError)
                            {
                                logger.Error("GetMeetingNumber res {getMeetingIdRes}", getMeetingIdRes);
                            }
                            else
                            {
                                var apiRes = await galsanorApiService.TerminateLiveTraining(meetingNumber.ToString());
                                if (apiRes.IsError)
                                {
                                    // An API failure is only logged, so the meeting still ends
                                    // even if the backend is not told.
                                    logger.Error("TerminateLiveTraining res {apiRes}", apiRes);
                                }
                            }

                            // Only a failure re-enables exit; on success the ended status arrives
                            // as an event.
                            var endSessionRes = zoomService.EndSession();
                            if (endSessionRes.IsError)
                            {
                                IsExitInProgress = false;
                            }
                            break;

                        case ExitTrainingMode.LeaveSession:
                            Analytics.TrackEvent("Leaving session");

                            this.exitAndTerminate = exitAndTerminate ?? false;

                            var leaveSessionRes = zoomService.LeaveSession();
                            if (leaveSessionRes.IsError)
                            {
                                IsExitInProgress = false;
                            }
                            break;

                        default:
                            IsExitInProgress = false;
                            break;
                    }
                }
                else
                {
                    IsExitInProgress = false;
                }
            }
        }

        /// <summary>
        /// Starts with ServiceFailedResult, so a null training, a user name that can't be encoded
        /// or a role other than the two handled all return failure. Participants join with the live
        /// id and password, hosts with host id, token and access code. IsConnecting is set only on
        /// success; the meeting state itself arrives later through status events.
        /// </summary>
        private ZoomResult Connect()
        {
            ZoomResult res = ZoomResult.ServiceFailedResult;

            // Set before joining so the grid knows the app user's platform id before any tile
            // appears.
            GridLayout.AppUserGalsanorUserId = usersService.CurrentUser.GalsanorUserId;

            var userName = UserNameConverter.Encode(usersService.CurrentUser);
            if (liveTraining != null && userName != null)
            {
                switch (liveTraining.Role)
                {
                    case LiveTrainingRole.Participant:
                        res = zoomService.JoinAsParticipant(
                            liveTraining.LiveId,
                            userName,
                            liveTraining.LivePassword);
                        break;

                    case LiveTrainingRole.Host:
                        res = zoomService.JoinAsHost(
                            liveTraining.LiveId, 
                            userName,
                            liveTraining.LiveHostId,
                            liveTraining.LiveHostToken,
                            liveTraining.LiveAccessCode);
                        break;
                }
            }

            if (res.IsSuccess)
            {
                IsConnecting = true;
            }

            return res;
        }

        /// <summary>
        /// CreateLayouts runs first so both views are in the region before events that fill them
        /// arrive. Every subscription uses PublisherThread, so each handler runs synchronously on
        /// whatever thread publishes the event.
        /// </summary>
        private void OnLoaded()
        {
            CreateLayouts();

            eventAggregator.GetEvent<MeetingStatusChangedZoomEvent>().Subscribe(OnMeetingStatusChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UsersJoinZoomEvent>().Subscribe(OnMeetingUsersJoin, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UsersLeaveZoomEvent>().Subscribe(OnMeetingUsersLeave, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UsersActiveAudioZoomEvent>().Subscribe(OnUsersActiveAudioZoomEvent, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<GalsanorUserStatsUpdateEvent>().Subscribe(OnUserStatsEvent, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<HostChangedZoomEvent>().Subscribe(OnHostChangeNotification, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<GalsanorTrainingStatusChangeEvent>().Subscribe(OnGalsanorTrainingStatusChange, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UserActiveVideoZoomEvent>().Subscribe(OnUserActiveVideoChange, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UserVideoStatusChangedZoomEvent>().Subscribe(OnUserVideoStatusChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UsersAudioStatusChangedZoomEvent>().Subscribe(OnUsersAudioStatusChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UserPinnedVideoZoomEvent>().Subscribe(OnUserPinnedVideoStatusChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<UserSpotlightedVideoZoomEvent>().Subscribe(OnUserSpotlightedVideoStatusChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<ForcePinZoomEvent>().Subscribe(OnForcePinZoomEvent, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Each of the 13 subscriptions made in OnLoaded is undone here, and both timers stop, so
        /// an unloaded view no longer reacts to meeting events.
        /// </summary>
        private void OnUnloaded()
        {
            trainingUpdateTimer.Stop();
            presenceUpdateTimer.Stop();

            eventAggregator.GetEvent<MeetingStatusChangedZoomEvent>().Unsubscribe(OnMeetingStatusChanged);
            eventAggregator.GetEvent<UsersJoinZoomEvent>().Unsubscribe(OnMeetingUsersJoin);
            eventAggregator.GetEvent<UsersLeaveZoomEvent>().Unsubscribe(OnMeetingUsersLeave);
            eventAggregator.GetEvent<UsersActiveAudioZoomEvent>().Unsubscribe(OnUsersActiveAudioZoomEvent);
            eventAggregator.GetEvent<GalsanorUserStatsUpdateEvent>().Unsubscribe(OnUserStatsEvent);
            eventAggregator.GetEvent<HostChangedZoomEvent>().Unsubscribe(OnHostChangeNotification);
            eventAggregator.GetEvent<GalsanorTrainingStatusChangeEvent>().Unsubscribe(OnGalsanorTrainingStatusChange);
            eventAggregator.GetEvent<UserActiveVideoZoomEvent>().Unsubscribe(OnUserActiveVideoChange);
            eventAggregator.GetEvent<UserVideoStatusChangedZoomEvent>().Unsubscribe(OnUserVideoStatusChanged);
            eventAggregator.GetEvent<UsersAudioStatusChangedZoomEvent>().Unsubscribe(OnUsersAudioStatusChanged);
            eventAggregator.GetEvent<UserPinnedVideoZoomEvent>().Unsubscribe(OnUserPinnedVideoStatusChanged);
            eventAggregator.GetEvent<UserSpotlightedVideoZoomEvent>().Unsubscribe(OnUserSpotlightedVideoStatusChanged);
            eventAggregator.GetEvent<ForcePinZoomEvent>().Unsubscribe(OnForcePinZoomEvent);
        }

        private void OnMaxGridCellsChanged()
        {
            ZendaRo.Properties.Settings.Default.MaxGridSize = GridLayout.MaxItemsPerPage;
            ZendaRo.Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Pages are numbered from 1; the guard repeats CanPagePrev for direct calls.
        /// </summary>
        private void OnPagePrev()
        {
            if (GridLayout.Page > 1)
            {
                GridLayout.Page--;
            }
        }

        private bool CanPagePrev()
        {
            if (GridLayout is null) return false;

            return GridLayout.Page > 1;
        }

        /// <summary>
        /// LastPage is the upper bound; the guard repeats CanPageNext.
        /// </summary>
        private void OnPageNext()
        {
            if (GridLayout.Page < GridLayout.LastPage)
            {
                GridLayout.Page++;
            }
        }

        private bool CanPageNext()
        {
            if (GridLayout is null) return false;

            return GridLayout.Page < GridLayout.LastPage;
        }

        /// <summary>
        /// Views are looked up by name so that a repeated Loaded event does not add a view a second
        /// time under the same name. The host id is set on the grid only when it is first added,
        /// and it needs LiveTraining to be set.
        /// </summary>
        private void CreateLayouts()
        {
            var region = regionManager.Regions[VideoRegionName];

            if (region.GetView("VideoGrid") is not GridLayoutView)
            {
                GridLayout.HostGalsanorUserId = LiveTraining.Host.GalsanorUserId;
                region.Add(GridLayout, "VideoGrid");
            }

            if (region.GetView("ActiveVideo") is not SingleLayoutView)
            {
                region.Add(singleLayout, "ActiveVideo");
            }
        }

        /// <summary>
        /// The guard skips the swap and the SelectedLayout change when the grid is already active.
        /// </summary>
        private void SwitchToGridLayout()
        {
            var region = regionManager.Regions[VideoRegionName];
            if (!region.ActiveViews.Contains(GridLayout))
            {
                region.Deactivate(singleLayout);
                region.Activate(GridLayout);
                SelectedLayout = Layout.Grid;
            }
        }

        private void SwitchToSingleLayout()
        {
            var region = regionManager.Regions[VideoRegionName];
            if (!region.ActiveViews.Contains(singleLayout))
            {
                region.Deactivate(GridLayout);
                region.Activate(singleLayout);
                SelectedLayout = Layout.Single;
            }
        }

        /// <summary>
        /// Applies SelectedLayout to the region; when it is null, it instead copies the currently
        /// active view back into SelectedLayout. The switch methods set SelectedLayout to the value
        /// it already holds, so SetProperty raises no change.
        /// </summary>
        private void SelectLayout()
        {
            var region = regionManager.Regions[VideoRegionName];

            switch (SelectedLayout)
            {
                case Layout.Grid:
                    SwitchToGridLayout();
                    break;

                case Layout.Single:
                    SwitchToSingleLayout();
                    break;

                default:
                    if (region.ActiveViews.Contains(GridLayout))
                    {
                        SelectedLayout = Layout.Grid;
                    }
                    else if (region.ActiveViews.Contains(singleLayout))
                    {
                        SelectedLayout = Layout.Single;
                    }
                    break;
            }
        }

        /// <summary>
        /// Any mode other than Pinned falls back to the active video tile.
        /// </summary>
        private void OnSingleLayoutTileChanged()
        {
            switch (SingleLayoutTileMode)
            {
                case SingleLayoutTile.Pinned:
                    singleLayout.Item = pinnedTile;
                    break;

                default:
                    singleLayout.Item = activeTile;
                    break;
            }
        }

        /// <summary>
        /// Cycles to the camera after the selected one, wrapping around: with 3 cameras and index 2
        /// selected, (2 + 1) % 3 = 0. If none is selected, FindIndex returns -1, so the first
        /// camera is chosen; with fewer than two cameras nothing happens.
        /// </summary>
        private void NextCamera()
        {
            var cameras = zoomService.GetSystemCameras().ToList();

            if (cameras.Count > 1)
            {
                var index = cameras.FindIndex(c => c.IsSelected);

                index = (index + 1) % cameras.Count;

                var selectedCamera = cameras.ElementAt(index);

                var res = zoomService.SelectCamera(selectedCamera);
                if (res.IsError)
                {
                    logger.Error("SelectCamera {CameraName} {res}", selectedCamera.Name, res);
                }
            }
        }

        /// <summary>
        /// Only two transitions act: Created to Running stamps the start time now and starts the
        /// clock, and Running to Created stops it. The new state is stored last, so both
        /// comparisons see the previous one.
        /// </summary>
        private void OnGalsanorTrainingStatusChange(LiveTrainingState state)
        {
            if (state == LiveTrainingState.Running && LiveTraining.LiveTrainingStatus == LiveTrainingState.Created)
            {
                LiveTraining.TrainingStartedAtUtc = DateTime.UtcNow;
                StartTrainingTimer();
            }
            else if (state == LiveTrainingState.Created && LiveTraining.LiveTrainingStatus == LiveTrainingState.Running)
            {
                trainingUpdateTimer.Stop();
            }
            LiveTraining.LiveTrainingStatus = state;
        }

        /// <summary>
        /// One platform user can own several entries here, one per meeting connection, linked by
        /// User.GalsanorUserId.
        /// </summary>
        private readonly IDictionary<uint, ParticipantData> participantsData = new Dictionary<uint, ParticipantData>();

        /// <summary>
        /// Keeps one entry per meeting user id: an existing entry is updated in place, so tiles
        /// that hold it see the change.
        /// </summary>
        private ParticipantData ParticipantDataCreateOrUpdate(ZoomParticipant participant)
        {
            if (participantsData.TryGetValue(participant.ZoomUserId, out var participantData))
            {
                participantData.Update(participant);
            }
            else
            {
                participantData = new ParticipantData(participant);
                participantsData.Add(participant.ZoomUserId, participantData);
            }

            return participantData;
        }

        /// <summary>
        /// Stats are applied to the entry with the event's meeting id and to every other entry of
        /// the same platform user. For example, entries 101 and 102 both belonging to user 7 and an
        /// event for 102 update both and return 102's; if no entry has the event's meeting id, one
        /// is created from the event.
        /// </summary>
        private ParticipantData ParticipantsDataCreateOrUpdate(UserStatsEventData eventData)
        {
            ParticipantData ret = null;

            foreach (var participantData in participantsData)
            {
                if (participantData.Key == eventData.ZoomUserId || participantData.Value.User.GalsanorUserId == eventData.GalsanorUserId)
                {
                    participantData.Value.Update(eventData);
                }

                if (participantData.Key == eventData.ZoomUserId)
                {
                    ret = participantData.Value;
                }
            }

            if (ret is null)
            {
                ret = new ParticipantData(eventData);
                participantsData.Add(eventData.ZoomUserId, ret);
            }

            return ret;
        }

        /// <summary>
        /// Events for meeting ids without an entry are ignored.
        /// </summary>
        private void OnUserActiveVideoChange(uint userId)
        {
            if (participantsData.TryGetValue(userId, out var data))
            {
                activeTile.ParticipantData = data;
            }
        }

        /// <summary>
        /// When the pinned connection is disconnecting, the pin moves to another connection of the
        /// same platform user, preferring one with video on, and the method returns because that
        /// pin raises its own event. Otherwise each entry's IsPinned flag is recomputed, and the
        /// single layout shows the pinned tile, or the active tile when nobody is pinned.
        /// </summary>
        private void OnUserPinnedVideoStatusChanged(UserPinnedStatus userPinned)
        {
            if (userPinned.State == UserPinnedState.PinnedDisconnecting && 
                pinnedTile.ParticipantData?.ZoomUserId == userPinned.ZoomUserId)
            {
                var participantsByGalsanor = participantsData.Values.Where(
                    pd => pd.ZoomUserId != userPinned.ZoomUserId && pd.User.GalsanorUserId == pinnedTile.ParticipantData?.User.GalsanorUserId);

                var candidate = participantsByGalsanor.FirstOrDefault(pd => pd.MeetingState.IsVideoOn) ?? 
                                participantsByGalsanor.FirstOrDefault();
                if (candidate != null)
                {
                    zoomService.PinUser(candidate.ZoomUserId);
                    return;
                }
            }

            ParticipantData pinnedParticipant = null;
            foreach (var participantData in participantsData)
            {
                // At most one entry ends up pinned: the one matching the event's id, and only when
                // the state is Pinned.
                participantData.Value.MeetingState.IsPinned = 
                    participantData.Key == userPinned.ZoomUserId && userPinned.State == UserPinnedState.Pinned;

                if (participantData.Key == userPinned.ZoomUserId)
                {
                    pinnedParticipant = participantData.Value;
                }
            }

            // Any state other than Pinned empties the pinned tile.
            pinnedTile.ParticipantData = userPinned.State == UserPinnedState.Pinned ? pinnedParticipant : null;

            if (pinnedParticipant?.MeetingState.IsPinned == true)
            {
                singleLayout.Item = pinnedTile;
                // Pinning someone records Single as the selected layout.
                SelectedLayout = Layout.Single;
            }
            else
            {
                singleLayout.Item = activeTile;
            }
        }

        /// <summary>
        /// Only the entry matching the event's id can be marked spotlighted; the single layout is
        /// reset to the active tile in every case, and a spotlight also selects the single layout.
        /// </summary>
        private void OnUserSpotlightedVideoStatusChanged(UserSpotlightedStatus status)
        {
            ParticipantData spotlightedParticipant = null;
            foreach (var participantData in participantsData)
            {
                participantData.Value.MeetingState.IsSpotlighted = participantData.Key == status.ZoomUserId && status.IsSpotlighted;

                if (participantData.Key == status.ZoomUserId)
                {
                    spotlightedParticipant = participantData.Value;
                }
            }

            singleLayout.Item = activeTile;

            if (spotlightedParticipant?.MeetingState.IsSpotlighted == true)
            {
                SelectedLayout = Layout.Single;
            }
        }

        /// <summary>
        /// Turns a forced pin request into an actual pin; the resulting pin status comes back
        /// through OnUserPinnedVideoStatusChanged.
        /// </summary>
        private void OnForcePinZoomEvent(UserPinnedStatus obj)
        {
            zoomService.PinUser(obj.ZoomUserId);
        }

        /// <summary>
        /// Host status is recomputed from the training role and the new host's meeting id.
        /// </summary>
        private void OnHostChangeNotification(uint hostId) =>
            AppUserMeetingData.SetHostStatus(LiveTraining.Role, hostId);

        private void OnUsersActiveAudioZoomEvent(IEnumerable<uint> activeUserIds)
        {
            foreach (var participantData in participantsData)
            {
                // Speaking counts only with the microphone open: a user listed as active but muted
                // stays inactive.
                participantData.Value.MeetingState.IsActive =
                    activeUserIds.Contains(participantData.Key) && !participantData.Value.MeetingState.IsMicMuted;
            }
        }

        /// <summary>
        /// Besides applying stats, the tile visibility of that user's connections is recomputed,
        /// since stats can link a connection to a platform user.
        /// </summary>
        private void OnUserStatsEvent(UserStatsEventData eventData)
        {
            var pd = ParticipantsDataCreateOrUpdate(eventData);

            if (pd != null)
            {
                UpdateVisibleTiles(pd);
            }
        }

        private void OnUserVideoStatusChanged(UserVideoStatus status)
        {
            if (participantsData.TryGetValue(status.ZoomUserId, out var pd))
            {
                // Visibility is recomputed because a camera turning on or off changes which
                // connection of that user is shown.
                pd.MeetingState.IsVideoOn = status.VideoStatus == VideoStatus.Video_ON;
                UpdateVisibleTiles(pd);
            }
        }

        /// <summary>
        /// Works on every connection of one platform user, in meeting id order. For connections 101
        /// (video off), 102 and 103 (video on): a non-host user shows only 102, the host shows 102
        /// and 103, and with no video at all only 101 stays visible.
        /// </summary>
        private void UpdateVisibleTiles(int galsanorUserId)
        {
            var participantsByGalsanor = participantsData.Values.Where(
                pd => pd.User.GalsanorUserId == galsanorUserId).OrderBy(pd => pd.ZoomUserId);

            // only one tile visible with video on
            if (participantsByGalsanor.Any(pd => pd.MeetingState.IsVideoOn))
            {
                // if host is connected to as video on tile than show it otherwise show the video on tile
                if (galsanorUserId == LiveTraining.Host.GalsanorUserId)
                {
                    foreach (var pd in participantsByGalsanor)
                    {
                        // For the host, every connection with video on stays visible.
                        pd.IsHidden = !pd.MeetingState.IsVideoOn;
                    }
                }
                else
                {
                    foreach (var pd in participantsByGalsanor)
                    {
                        // Elsewhere only the connection with video on and the lowest meeting id is
                        // kept visible.
                        pd.IsHidden = pd != participantsByGalsanor.First(pd => pd.MeetingState.IsVideoOn);
                    }
                }

                // If this user's pinned connection has no video, the pin moves to the first
                // connection with video on.
                if (pinnedTile.ParticipantData?.User.GalsanorUserId == galsanorUserId &&
                    !pinnedTile.ParticipantData.MeetingState.IsVideoOn)
                {
                    zoomService.PinUser(participantsByGalsanor.First(pd => pd.MeetingState.IsVideoOn).ZoomUserId);
                }
            }
            // only one tile visible (there isn't someone with video on)
            else
            {
                foreach (var pd in participantsByGalsanor)
                {
                    pd.IsHidden = pd != participantsByGalsanor.First();
                }
            }
        }

        private void UpdateVisibleTiles(ParticipantData participantData)
        {
            // A GalsanorUserId of 0 means the connection is not matched to a platform user, so it
            // is always hidden and never grouped with others.
            if (participantData.User.GalsanorUserId == 0)
            {
                participantData.IsHidden = true;
            }
            else
            {
                UpdateVisibleTiles(participantData.User.GalsanorUserId);
            }
        }

        /// <summary>
        /// The event's own list goes unread; all participants are refreshed from the SDK's current
        /// list, and tile visibility is left unchanged.
        /// </summary>
        private void OnUsersAudioStatusChanged(IEnumerable<UserAudioStatus> usersStatus)
        {
            foreach (var participant in zoomService.GetMeetingParticipantsInfo())
            {
                ParticipantDataCreateOrUpdate(participant);
            }
        }

        /// <summary>
        /// The joined ids go unread as well; under the lock the app user's own entry is set up
        /// first, then every participant with a nonzero meeting id is created or updated and its
        /// visibility recomputed, and finally the grid tiles are synced to the full id list.
        /// </summary>
        private void OnMeetingUsersJoin(IEnumerable<uint> joinedUserIds)
        {
            lock (tilesLock)
            {
                UpdateAppUserData();

                var participants = zoomService.GetMeetingParticipantsInfo().Where(p => p.ZoomUserId != 0);

                foreach (var participant in participants)
                {
                    var pd = ParticipantDataCreateOrUpdate(participant);
                    UpdateVisibleTiles(pd);
                }

                UpdateUserTiles(participants.Select(p => p.ZoomUserId));
            }
        }

        private void OnMeetingUsersLeave(IEnumerable<uint> leftUserIds)
        {
            lock (tilesLock)
            {
                // Entries are dropped by comparing with the SDK's current id list rather than the
                // event's ids, so entries missed by earlier leave events are removed too.
                var participantIds = zoomService.GetMeetingParticipantsId();

                // ToList takes a copy, because entries are removed from the same dictionary inside
                // the loop.
                var obsolete = participantsData.Where(pd => !participantIds.Contains(pd.Key)).ToList();
                foreach (var kp in obsolete)
                {
                    participantsData.Remove(kp);
                }

                // Visibility is recomputed for each user who lost a connection, so a remaining
                // connection of that user can become visible; unmatched connections (id 0) stay hidden.
                foreach (var galsanorUserId in obsolete.Select(pd => pd.Value.User.GalsanorUserId).Where(id => id != 0).Distinct())
                {
                    UpdateVisibleTiles(galsanorUserId);
                }

                // The grid is synced to the SDK's current id list.
                UpdateUserTiles(participantIds);
            }
        }

        /// <summary>
        /// Maps meeting states to page state. Reconnecting and disconnecting clear the displayed
        /// tiles but keep participant data; failed and ended clear everything and go back;
        /// in-meeting starts the clocks and shows the active tile.
        /// </summary>
        private void OnMeetingStatusChanged(MeetingStatus status)
        {
            switch (status)
            {
                case MeetingStatus.MEETING_STATUS_RECONNECTING:
                    Analytics.TrackEvent("Session reconnecting");

                    IsConnecting = true;

                    singleLayout.Item = null;

                    GridLayout.Items.Clear();
                    break;

                case MeetingStatus.MEETING_STATUS_DISCONNECTING:
                    Analytics.TrackEvent("Session disconnecting");

                    IsConnecting = false;

                    presenceUpdateTimer.Stop();

                    trainingUpdateTimer.Stop();

                    if (LiveTraining.Role == LiveTrainingRole.Host)
                    {
                        // A host sends one more presence update as the session disconnects, after
                        // the periodic timer has been stopped.
                        UpdatePresence().FireAndForgetSafeAsync();
                    }

                    singleLayout.Item = null;

                    GridLayout.Items.Clear();
                    break;

                case MeetingStatus.MEETING_STATUS_FAILED:
                case MeetingStatus.MEETING_STATUS_ENDED:

                    Analytics.TrackEvent($"Session {(status == MeetingStatus.MEETING_STATUS_FAILED ? "failed" : "ended")}");

                    IsConnecting = false;

                    InfoBar.Clear();
                    TrainingBar.Clear();
                    participantsData.Clear();
                    AppUserMeetingData.Clear();
                    LiveTraining = null;

                    // Shutdown is only requested here; GoBack still runs after it, which calls
                    // OnNavigatedFrom.
                    if (exitAndTerminate)
                    {
                        System.Windows.Application.Current.Shutdown();
                    }

                    navigationService.Journal.GoBack();
                    break;

                case MeetingStatus.MEETING_STATUS_CONNECTING:
                    Analytics.TrackEvent("Session connecting");

                    IsConnecting = true;
                    break;

                case MeetingStatus.MEETING_STATUS_INMEETING:
                    Analytics.TrackEvent("Session entered");

                    var myself = zoomService.GetMyself();
                    logger.Info("Meeting started: {participant}", myself);

                    // Covers joining a training that is already running; a training that starts
                    // later begins its clock in OnGalsanorTrainingStatusChange.
                    if (liveTraining.LiveTrainingStatus == LiveTrainingState.Running)
                    {
                        StartTrainingTimer();
                    }

                    // Presence is reported right away and then every five minutes, only for hosts.
                    if (LiveTraining.Role == LiveTrainingRole.Host)
                    {
                        presenceUpdateTimer.Start();
                        UpdatePresence().FireAndForgetSafeAsync();
                    }

                    IsConnecting = false;

                    // Fills in the app user's own entry if joining did not already do so.
                    UpdateAppUserData();

                    singleLayout.Item = activeTile;
                    break;
            }
        }

        /// <summary>
        /// Each tick starts an upload without awaiting it; errors are logged inside UpdatePresence.
        /// </summary>
        private void PresenceUpdateTimer_Tick(object sender, EventArgs e) =>
            UpdatePresence().FireAndForgetSafeAsync();

        /// <summary>
        /// Sends the training's live id as text; a failure is logged and nothing is retried.
        /// </summary>
        private async Task UpdatePresence()
        {
            var updatePresenceRes = await galsanorApiService.UpdatePresence(LiveTraining.LiveId.ToString());
            if (updatePresenceRes.IsError)
            {
                logger.Error("UpdatePresence error {res}", updatePresenceRes);
            }
        }

        /// <summary>
        /// ZoomUserId of 0 means the app user's meeting id is not known yet, so this runs only
        /// until GetMyself returns a participant. The own entry also receives the current user's
        /// platform data, so it can be grouped by platform id, and it becomes the info bar's data.
        /// </summary>
        private void UpdateAppUserData()
        {
            if (AppUserMeetingData.ZoomUserId == 0 && zoomService.GetMyself() is ZoomParticipant myself)
            {
                AppUserMeetingData.ZoomUserId = myself.ZoomUserId;
                AppUserMeetingData.SetHostStatus(LiveTraining.Role, myself.IsZoomHost);

                var pd = ParticipantDataCreateOrUpdate(myself);
                pd.Update(usersService.CurrentUser);
                UpdateVisibleTiles(pd);
                InfoBar.ParticipantData = pd;
                InfoBar.AppUserMeetingData = AppUserMeetingData;
            }
        }

        /// <summary>
        /// Diffs the given meeting ids against the grid's tiles: with tiles for 1, 2, 3 and ids 2,
        /// 3, 4, a tile for 4 is added and the tile for 1 removed. An id without participant data
        /// is logged and gets no tile; removed tiles have their data cleared before they leave the
        /// grid.
        /// </summary>
        private (IEnumerable<uint> toAdd, IEnumerable<uint> toRemove) UpdateUserTiles(IEnumerable<uint> userIds)
        {
            // gridUserIds is a deferred query over GridLayout.Items, skipping tiles that have no
            // participant data.
            var gridUserIds = GridLayout.Items.Where(ut => (ut as UserTileViewModel)?.ParticipantData != null)
                .Select(ut => (ut as UserTileViewModel).ParticipantData.ZoomUserId);

            // ToList fixes both lists before the grid is changed; left deferred, they would
            // enumerate GridLayout.Items while the loops below add and remove items.
            var idsToAdd = userIds.Except(gridUserIds).ToList();
            var idsToRemove = gridUserIds.Except(userIds).ToList();

            foreach (var id in idsToAdd)
            {
                logger.Debug("Adding user tile for: {id}", id);

                if (participantsData.TryGetValue(id, out var pd))
                {
                    var utvm = new UserTileViewModel(zoomService, usersService, pd, AppUserMeetingData);

                    GridLayout.Items.Add(utvm);
                }
                else
                {
                    logger.Error("Tile not found for: {id}", id);
                }
            }

            foreach (var id in idsToRemove)
            {
                if (GridLayout.Items.FirstOrDefault(ut => (ut as UserTileViewModel)?.ParticipantData.ZoomUserId == id) is UserTileViewModel utvm)
                {
                    logger.Debug("Removing user tile for: {id}", id);

                    utvm.ParticipantData = null;

                    GridLayout.Items.Remove(utvm);
                }
            }

            // Logs the full id list the grid was synced to.
            logger.Debug("Participants list: {participants}", string.Join(", ", userIds.Select(id => id.ToString())));

            // Returns the ids that were added and removed.
            return (idsToAdd, idsToRemove);
        }
    }
}
