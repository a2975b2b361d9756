/*
 * Drives the meeting control bar: it exposes bound state and commands for muting the camera and
 * microphone, muting all participants, sharing audio, going full screen and opening the device
 * dialog, all acting through the zoom service. Loaded must run first: it subscribes to video,
 * audio and audio-share events, whose handlers re-read the user's own state and selected devices
 * from the service, and hooks the main window's key events for Escape and space push-to-talk.
 * Unloaded undoes both and leaves full screen if it is active. The full-screen, camera and
 * microphone toggles each keep a private internal-state field beside their bound property, and
 * decide from that field.
 */
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZendaRo.Models;
using ZendaRo.Services.DialogService;
using ZendaRo.Services.Zoom;
using ZendaRo.Services.Zoom.Events;
using ZendaRo.Views.Components;

namespace ZendaRo.ViewModels.Components
{
    public class ControlsViewModel : BindableBase
    {
        private readonly ILogger logger;
        private readonly IZoomService zoomService;
        private readonly IEventAggregator eventAggregator;
        private readonly IDialogService dialogService;
        private AppUserMeetingData appUserMeetingData;
        /// <summary>
        /// The private internal-state fields hold the state last applied to or read from the
        /// service. The toggles decide from them rather than from the bound properties, which a
        /// two-way binding may already have changed before a command runs.
        /// </summary>
        private bool isFullScreenInternalState;
        private bool isFullScreen;
        private bool isAudioShared;
        private bool muteMicEnabled;
        private bool isMicMutedInternalState;
        private bool isMicMuted;
        private string micName;
        private bool muteCamEnabled;
        private bool isCamOnInternalState;
        private bool isCamOn;
        private string cameraName;
        /// <summary>
        /// Saved on entering full screen, so that leaving it returns a Normal window to Normal
        /// instead of leaving it maximized.
        /// </summary>
        private WindowState previousWindowState;

        public ControlsViewModel(IZoomService zoomService, IEventAggregator eventAggregator, IDialogService dialogService, AppUserMeetingData appUserMeetingData)
        {
            this.logger = LogManager.GetCurrentClassLogger();
            this.zoomService = zoomService;
            this.eventAggregator = eventAggregator;
            this.dialogService = dialogService;
            this.AppUserMeetingData = appUserMeetingData;

            LoadedCommand = new DelegateCommand(Loaded);
            UnloadedCommand = new DelegateCommand(Unloaded);

            // Enabled only while AppUserMeetingData.IsHost is true; ShareAudioCommand below uses
            // the same rule.
            MuteAllCommand = new DelegateCommand(OnMuteAll)
                .ObservesCanExecute(() => AppUserMeetingData.IsHost);

            FullScreenCommand = new DelegateCommand(OnFullScreen);

            OpenSettingsCommand = new DelegateCommand(OnOpenSettings);

            // The camera and microphone commands follow MuteCamEnabled and MuteMicEnabled, which
            // the Update*Controls methods set from the selected device.
            MuteCameraCommand = new DelegateCommand(OnMuteCamera)
                .ObservesCanExecute(() => MuteCamEnabled);

            MuteMicCommand = new DelegateCommand(OnMuteMic)
                .ObservesCanExecute(() => MuteMicEnabled);

            ShareAudioCommand = new DelegateCommand(OnShareAudio)
                .ObservesCanExecute(() => AppUserMeetingData.IsHost);
        }
        
        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand UnloadedCommand { get; private set; }
        public DelegateCommand MuteAllCommand { get; private set; }
        public DelegateCommand FullScreenCommand { get; private set; }
        public DelegateCommand MuteCameraCommand { get; private set; }
        public DelegateCommand MuteMicCommand { get; private set; }
        public DelegateCommand ShareAudioCommand { get; private set; }
        public DelegateCommand OpenSettingsCommand { get; private set; }

        public AppUserMeetingData AppUserMeetingData
        {
            get { return appUserMeetingData; }
            set { SetProperty(ref appUserMeetingData, value); }
        }

        public bool IsFullScreen
        {
            get { return isFullScreen; }
            set { SetProperty(ref isFullScreen, value); }
        }

        public bool IsAudioShared
        {
            get { return isAudioShared; }
            set { SetProperty(ref isAudioShared, value); }
        }

        public bool MuteMicEnabled
        {
            get { return muteMicEnabled; }
            set { SetProperty(ref muteMicEnabled, value); }
        }

        public bool IsMicMuted
        {
            get { return isMicMuted; }
            set { SetProperty(ref isMicMuted, value); }
        }

        public string MicName
        {
            get { return micName; }
            set { SetProperty(ref micName, value); }
        }

        public bool MuteCamEnabled
        {
            get { return muteCamEnabled; }
            set { SetProperty(ref muteCamEnabled, value); }
        }

        public bool IsCamOn
        {
            get { return isCamOn; }
            set { SetProperty(ref isCamOn, value); }
        }

        public string CameraName
        {
            get { return cameraName; }
            set { SetProperty(ref cameraName, value); }
        }

        private void Loaded()
        {
            // ThreadOption.UIThread marshals the handlers onto the UI thread, which they need
            // because they set bound properties.
            eventAggregator.GetEvent<UserVideoStatusChangedZoomEvent>().Subscribe(OnUserVideoStatusChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<UsersAudioStatusChangedZoomEvent>().Subscribe(OnUsersAudioStatusChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<AudioSharedZoomEvent>().Subscribe(OnAudioShareChanged, ThreadOption.UIThread);
            // Preview events tunnel from the window down before the focused control sees them, so
            // the space and Escape shortcuts work whatever has focus.
            var window = Application.Current.MainWindow;
            if (window != null)
            {
                window.PreviewKeyDown += Window_KeyDown;
                window.PreviewKeyUp += Window_KeyUp;
            }
        }

        private void Unloaded()
        {
            // Leaving full screen first restores the window border and resize mode, so the main
            // window is not left borderless once this control is gone.
            if (isFullScreenInternalState)
            {
                ExitFullscreen();
            }

            // Failures while unsubscribing or unhooking keys are reported with Crashes.TrackError
            // and swallowed, so one failing step does not skip the next.
            try
            {
                eventAggregator.GetEvent<AudioSharedZoomEvent>()?.Unsubscribe(OnAudioShareChanged);
                eventAggregator.GetEvent<UserVideoStatusChangedZoomEvent>()?.Unsubscribe(OnUserVideoStatusChanged);
                eventAggregator.GetEvent<UsersAudioStatusChangedZoomEvent>()?.Unsubscribe(OnUsersAudioStatusChanged);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            try
            {
                var window = Application.Current.MainWindow;
                if (window != null)
                {
                    window.PreviewKeyDown -= Window_KeyDown;
                    window.PreviewKeyUp -= Window_KeyUp;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        private void OnOpenSettings()
        {
            dialogService.ShowDialog(new DevicesDialogView());
        }

        /// <summary>
        /// Both event handlers ignore their payload and re-read the full own state and device list
        /// from the service.
        /// </summary>
        private void OnUserVideoStatusChanged(UserVideoStatus status)
        {
            UpdateCameraControls();
        }
        private void OnUsersAudioStatusChanged(IEnumerable<UserAudioStatus> statusList)
        {
            UpdateAudioControls();
        }
        private void UpdateCameraControls()
        {
            // When GetMyself returns null the camera is shown as on. With no selected camera, or
            // no camera list at all, the name reads "No Cameras" and the camera toggle is
            // disabled.
            var myState = zoomService.GetMyself();
            isCamOnInternalState = this.IsCamOn = myState?.IsVideoOn ?? true;
            var selectedCamera = zoomService.GetSystemCameras()?.FirstOrDefault(c => c.IsSelected);
            this.CameraName = selectedCamera?.Name ?? "No Cameras";
            this.MuteCamEnabled = selectedCamera != null;
        }
        private void UpdateAudioControls()
        {
            // A null own state counts as unmuted. The mic toggle is enabled only when a microphone
            // is selected and the service reports CanChangeOwnMicrophoneMutedState.
            var myState = zoomService.GetMyself();
            isMicMutedInternalState = this.IsMicMuted = myState?.IsMicMuted ?? false;
            var selectedMicrophone = zoomService.GetSystemMicrophones()?.FirstOrDefault(c => c.IsSelected);
            this.MicName = selectedMicrophone?.Name ?? "No Mcrophones";
            this.MuteMicEnabled = selectedMicrophone != null && zoomService.CanChangeOwnMicrophoneMutedState;
        }

        private void OnMuteAll()
        {
            // Mutes everyone now and sets new participants to join muted. The second call runs
            // even if the first fails, and failures are only logged.
            var res = zoomService.SetAllMicrophoneMutedState(true);
            if (res.IsError)
                logger.Error("SetAllMicrophoneMutedState, {res}", res);
            res = zoomService.SetMuteOnEntry(true);
            if (res.IsError)
                logger.Error("SetMuteOnEntry, {res}", res);
        }
        private void OnFullScreen()
        {
            // Chooses by the internal flag rather than IsFullScreen, so the toggle follows what
            // was actually applied to the window.
            if (!isFullScreenInternalState)
            {
                EnterFullscreen();
            }
            else
            {
                ExitFullscreen();
            }
        }
        private void EnterFullscreen()
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                // The state is captured before WindowState is forced to Maximized; capturing it
                // afterwards would make ExitFullscreen restore Maximized.
                previousWindowState = mainWindow.WindowState;
                // A borderless, maximized, non-resizable window covers the whole screen.
                mainWindow.WindowStyle = WindowStyle.None;
                mainWindow.WindowState = WindowState.Maximized;
                mainWindow.ResizeMode = ResizeMode.NoResize;
                this.isFullScreenInternalState = this.IsFullScreen = true;
            }
            else
            {
                // Without a main window nothing changes and both flags stay false.
                this.isFullScreenInternalState = this.IsFullScreen = false;
            }
        }
        private void ExitFullscreen()
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                // Restores a standard border, the saved WindowState and resizing, reversing
                // EnterFullscreen.
                mainWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                mainWindow.WindowState = previousWindowState;
                mainWindow.ResizeMode = ResizeMode.CanResize;
                this.isFullScreenInternalState = this.IsFullScreen = false;
            }
            else
            {
                this.isFullScreenInternalState = this.IsFullScreen = true;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape is marked handled even when not in full screen, so it never reaches
                    // other controls.
                    e.Handled = true;
                    if (this.isFullScreenInternalState)
                    {
                        ExitFullscreen();
                    }
                    break;
                // Space works as push-to-talk: key down unmutes and key up mutes again. IsRepeat
                // is checked because holding the key raises repeated key-down events, and only the
                // first should call the service. Both events are marked handled so space does not
                // also press a focused button.
                case Key.Space:
                    e.Handled = true;
                    if (!e.IsRepeat)
                    {
                        zoomService.SetMyMicrophoneMutedState(false);
                    }
                    break;
            }
        }
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                zoomService.SetMyMicrophoneMutedState(true);
            }
        }
        private void OnMuteCamera()
        {
            // Passes the current on-state as the mute flag: a camera that is on (true) asks to
            // mute, and one that is off asks to unmute. On error IsCamOn is reset to the unchanged
            // internal value, undoing any change a binding made; on success both flip together.
            var res = zoomService.SetMyCameraMutedState(isCamOnInternalState);
            if (res.IsError)
            {
                logger.Error("SetMyCameraMutedState {IsCamOn}, {res}", isCamOnInternalState, res);
                this.IsCamOn = isCamOnInternalState;
            }
            else
            {
                this.isCamOnInternalState = this.IsCamOn = !isCamOnInternalState;
            }
        }
        private void OnMuteMic()
        {
            // Requests the opposite of the current muted state; for example, muted true sends
            // false to unmute. Error and success handling match OnMuteCamera.
            var res = zoomService.SetMyMicrophoneMutedState(!isMicMutedInternalState);
            if (res.IsError)
            {
                logger.Error("SetMyMicrophoneMutedState {IsMicMuted}, {res}", !isMicMutedInternalState, res);
                this.IsMicMuted = isMicMutedInternalState;
            }
            else
            {
                this.isMicMutedInternalState = this.IsMicMuted = !isMicMutedInternalState;
            }
        }
        private void OnShareAudio()
        {
            // IsAudioShared is read as the wanted state when the command runs: true calls
            // StartShareAudio and false calls StopShare. A failure is only logged, and
            // IsAudioShared is otherwise set only by OnAudioShareChanged from the service's event.
            var res = IsAudioShared ? zoomService.StartShareAudio() : zoomService.StopShare();
            if (res.IsError)
            {
                logger.Error("OnShareAudio {IsAudioShared}, {res}", IsAudioShared, res);
            }
        }
        private void OnAudioShareChanged(bool isShared)
        {
            this.IsAudioShared = isShared;
        }
    }
}
