/*
 * Drives the live-training toggle: a command, enabled only for the meeting host while no switch is
 * in flight, asks for confirmation, reads the Zoom meeting number, posts the new state to the API,
 * then broadcasts it through Zoom. A private flag holds the last state confirmed by these steps,
 * and the bound IsTrainingStarted is reset to it when the dialog is cancelled or a step fails.
 * Clear resets both flags and the duration without contacting the server.
 */
using MaterialDesignThemes.Wpf;
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using System;
using ZendaRo.Models;
using ZendaRo.Services.DialogService;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.Views.Components;

namespace ZendaRo.ViewModels.Components
{
    public class TrainingBarViewModel : BindableBase
    {
        private readonly ILogger logger;
        private readonly IGalsanorApiService galsanorApiService;
        private readonly IZoomService zoomService;
        private readonly IDialogService dialogService;
        private readonly IUsersService usersService;

        private AppUserMeetingData appUserMeetingData;
        /// <summary>
        /// Last state for which the API call and the Zoom broadcast both succeeded; it alone
        /// decides which state the next switch requests.
        /// </summary>
        private bool isTrainingStartedInternalState;
        private bool isTrainingStarted;
        private bool isSwitchingTrainingState;
        private TimeSpan trainingDuration;

        public TrainingBarViewModel(IGalsanorApiService galsanorApiService, IZoomService zoomService, IUsersService usersService, IDialogService dialogService, AppUserMeetingData appUserMeetingData)
        {
            logger = LogManager.GetCurrentClassLogger();
            this.galsanorApiService = galsanorApiService;
            this.zoomService = zoomService;
            this.usersService = usersService;
            this.dialogService = dialogService;

            AppUserMeetingData = appUserMeetingData;

            // CanExecute is re-queried whenever the host flag or the switching flag raises a
            // change notification.
            SwitchTrainingStateCommand = new DelegateCommand<bool?>(OnSwitchTrainingState, CanSwitchTrainingState).
                ObservesProperty(() => AppUserMeetingData.IsHost).
                ObservesProperty(() => IsSwitchingTrainingState);
        }

        #region Commands

        /// <summary>
        /// Switch training state command action
        /// </summary>
        public DelegateCommand<bool?> SwitchTrainingStateCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Current zoom user
        /// </summary>
        public AppUserMeetingData AppUserMeetingData
        {
            get { return appUserMeetingData; }
            set { SetProperty(ref appUserMeetingData, value); }
        }

        /// <summary>
        /// If training is started
        /// </summary>
        /// <remarks>tthis value reflects training started state after succesfull training state switch</remarks>
        public bool IsTrainingStarted
        {
            get { return isTrainingStarted; }
            set { SetProperty(ref isTrainingStarted, value); }
        }

        /// <summary>
        /// If training state is switching (webrequest on the way to the server)
        /// </summary>
        public bool IsSwitchingTrainingState
        {
            get { return isSwitchingTrainingState; }
            set { SetProperty(ref isSwitchingTrainingState, value); }
        }

        /// <summary>
        /// Deletage command which checks if button could operate
        /// </summary>
        public bool CanSwitchTrainingState(bool? parameter) => AppUserMeetingData.IsHost && !IsSwitchingTrainingState;


        /// <summary>
        /// Training duration
        /// </summary>
        public TimeSpan TrainingDuration
        {
            get => trainingDuration;
            set { SetProperty(ref trainingDuration, value); }
        }

        #endregion


        #region State

        /// <summary>
        /// Clears training started switch indicator
        /// </summary>
        public void Clear()
        {
            // Only local state is reset; neither the server nor the Zoom meeting is told.
            isTrainingStartedInternalState =
                IsTrainingStarted = false;
            TrainingDuration = TimeSpan.Zero;
        }
        #endregion


        #region Event handlers
        private async void OnSwitchTrainingState(bool? requireConfirm = true)
        {
            // Guards against a second invocation while the previous one is still awaiting.
            if (IsSwitchingTrainingState) return;

            // Toggles from the confirmed state, not from IsTrainingStarted: e.g. confirmed false
            // requests Running, and after success confirmed true requests Stopped.
            var newState = !isTrainingStartedInternalState ? LiveTrainingState.Running : LiveTrainingState.Stopped;
            try
            {
                IsSwitchingTrainingState = true;

                // A null parameter is treated as requiring confirmation.
                if (requireConfirm ?? true)
                {
                    // show dialog
                    var message = (newState == LiveTrainingState.Running ? "Do you really want to start the LIVE training?" : "Do you really want to stop the LIVE training?");
                    var dialogResult = await dialogService.ShowDialog(new TextDialog("Live Training", message, "CANCEL", "OK", (PackIconKind)2874));
                    // Only a result equal to false cancels; the bound flag is restored to the
                    // confirmed state.
                    if (dialogResult is false)
                    {
                        IsTrainingStarted = isTrainingStartedInternalState;
                        return;
                    }
                }

                // Each failed Result is turned into an exception, so every step shares the logging
                // and rollback in the catch block.
                var conferenceIdResult = zoomService.GetMeetingNumber(out var conferenceId);
                if (conferenceIdResult.IsError)
                {
                    throw new Exception(conferenceIdResult.Error);
                }
                var result = await galsanorApiService.SetLiveTrainingStatus(conferenceId.ToString(), newState);
                if (result.IsError)
                {
                    throw new Exception(result.Error);
                }
                var res = zoomService.SendLiveTrainingState(usersService.CurrentUser, newState);
                if (res.IsError)
                {
                    throw new Exception(res.Error);
                }

                // Both flags change only after the API call and the Zoom broadcast have succeeded.
                isTrainingStartedInternalState =
                    IsTrainingStarted = (newState == LiveTrainingState.Running);
            }
            catch (Exception ex)
            {
                logger.Error("OnSwitchTrainingState: {res}", ex.Message);
                // Undoes any change the binding made to IsTrainingStarted, so the view shows the
                // confirmed state again.
                IsTrainingStarted = isTrainingStartedInternalState;
            }
            finally
            {
                // Runs on every exit path, including cancel, which re-enables the command.
                IsSwitchingTrainingState = false;
            }
        }

        #endregion
    }
}
