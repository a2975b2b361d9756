/*
 * Backs the device settings dialog: it lists the system cameras, microphones and speakers with the
 * selected one of each, plus the microphone AGC and original-audio flags, and sends the user's
 * changes to the zoom service. Loaded first fills everything from the service's current state,
 * then subscribes to the service's change events so the lists and flags follow later changes;
 * Unloaded removes those subscriptions. The three selection commands act on the matching Selected*
 * property and ask the service to select it. On failure they reload that device list from the
 * service, so the shown selection returns to what the service reports.
 */
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZendaRo.Services.Zoom;
using ZendaRo.Services.Zoom.Events;

namespace ZendaRo.ViewModels.Components
{
    public class DevicesDialogViewModel : BindableBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly IZoomService zoomService;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// The collections are created once and refilled in place by the OnSystem*Changed methods,
        /// so bindings keep pointing at the same instances.
        /// </summary>
        private ObservableCollection<ZoomCamera> cameras = new ObservableCollection<ZoomCamera>();
        private ZoomCamera selectedCamera;
        private bool camerasEnabled;
        private ObservableCollection<ZoomMicrophone> microphones = new ObservableCollection<ZoomMicrophone>();
        private ZoomMicrophone selectedMicrophone;
        private bool microphonesEnabled;
        private bool micAGC;
        private bool originalMicAudio;
        private ObservableCollection<ZoomSpeaker> speakers = new ObservableCollection<ZoomSpeaker>();
        private ZoomSpeaker selectedSpeakers;
        private bool speakersEnabled;

        public DevicesDialogViewModel(IZoomService zoomService, IEventAggregator eventAggregator)
        {
            this.zoomService = zoomService;
            this.eventAggregator = eventAggregator;

            // None of these commands takes a parameter; they act on the Selected*, MicAGC and
            // OriginalMicAudio properties as they stand when the command runs.
            LoadedCommand = new DelegateCommand(Loaded);
            UnloadedCommand = new DelegateCommand(Unloaded);
            CameraSelectionChangedCommand = new DelegateCommand(OnCameraSelectionChanged);
            MicrophoneSelectionChangedCommand = new DelegateCommand(OnMicrophoneSelectionChanged);
            SpeakerSelectionChangedCommand = new DelegateCommand(OnSpeakerSelectionChanged);
            MicAGCChangedCommand = new DelegateCommand(OnMicAGCChanged);
            OriginalMicAudioChangedCommand = new DelegateCommand(OnOriginalMicAudioChanged);
        }
        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand UnloadedCommand { get; private set; }
        public DelegateCommand CameraSelectionChangedCommand { get; private set; }
        public DelegateCommand MicrophoneSelectionChangedCommand { get; private set; }
        public DelegateCommand SpeakerSelectionChangedCommand { get; private set; }
        public DelegateCommand MicAGCChangedCommand { get; private set; }
        public DelegateCommand OriginalMicAudioChangedCommand { get; private set; }

        private void Loaded()
        {
            // Cameras
            OnSystemCamsChanged(zoomService.GetSystemCameras());
            // Microphones
            OnSystemMicsChanged(zoomService.GetSystemMicrophones());
            // Speakers
            OnSystemSpeakersChanged(zoomService.GetSystemSpeakers());
            // Audio Settings
            OnMicAGCZoomStateChanged(zoomService.GetMicAGC());
            // The current state is read before subscribing, so the dialog shows values even if no
            // change event ever arrives.
            OnOriginalMicAudioZoomStateChanged(zoomService.GetOriginalMicAudio());

            // UIThread delivery is needed because the handlers change bound collections and
            // properties.
            eventAggregator.GetEvent<SystemCamsChangedZoomEvent>().Subscribe(OnSystemCamsChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<SystemMicsChangedZoomEvent>().Subscribe(OnSystemMicsChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<SystemSpeakersChangedZoomEvent>().Subscribe(OnSystemSpeakersChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<Services.Zoom.Events.MicAGCZoomEvent>().Subscribe(OnMicAGCZoomStateChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<OriginalMicAudioZoomEvent>().Subscribe(OnOriginalMicAudioZoomStateChanged, ThreadOption.UIThread);
        }

        private void OnOriginalMicAudioZoomStateChanged(bool enabled)
        {
            this.OriginalMicAudio = enabled;
        }

        private void OnMicAGCZoomStateChanged(bool enabled)
        {
            this.MicAGC = enabled;
        }

        private void Unloaded()
        {
            // Removes the same handler delegates that Loaded subscribed.
            eventAggregator.GetEvent<SystemCamsChangedZoomEvent>().Unsubscribe(OnSystemCamsChanged);
            eventAggregator.GetEvent<SystemMicsChangedZoomEvent>().Unsubscribe(OnSystemMicsChanged);
            eventAggregator.GetEvent<SystemSpeakersChangedZoomEvent>().Unsubscribe(OnSystemSpeakersChanged);
            eventAggregator.GetEvent<Services.Zoom.Events.MicAGCZoomEvent>().Unsubscribe(OnMicAGCZoomStateChanged);
            eventAggregator.GetEvent<OriginalMicAudioZoomEvent>().Unsubscribe(OnOriginalMicAudioZoomStateChanged);
        }

        // Cameras
        public ObservableCollection<ZoomCamera> Cameras
        {
            get { return cameras; }
            set { SetProperty(ref cameras, value); }
        }
        /// <summary>
        /// Set both by a binding when the user picks an item and by OnSystemCamsChanged; only
        /// OnCameraSelectionChanged passes it to the service.
        /// </summary>
        public ZoomCamera SelectedCamera
        {
            get { return selectedCamera; }
            set { SetProperty(ref selectedCamera, value); }
        }
        public bool CamerasEnabled
        {
            get { return camerasEnabled; }
            set { SetProperty(ref camerasEnabled, value); }
        }

        // Microphones
        public ObservableCollection<ZoomMicrophone> Microphones
        {
            get { return microphones; }
            set { SetProperty(ref microphones, value); }
        }
        public ZoomMicrophone SelectedMicrophone
        {
            get { return selectedMicrophone; }
            set { SetProperty(ref selectedMicrophone, value); }
        }
        public bool MicrophonesEnabled
        {
            get { return microphonesEnabled; }
            set { SetProperty(ref microphonesEnabled, value); }
        }
        public bool MicAGC
        {
            get { return micAGC; }
            set { SetProperty(ref micAGC, value); }
        }
        public bool OriginalMicAudio
        {
            get { return originalMicAudio; }
            set { SetProperty(ref originalMicAudio, value); }
        }

        // Speakers
        public ObservableCollection<ZoomSpeaker> Speakers
        {
            get { return speakers; }
            set { SetProperty(ref speakers, value); }
        }
        public ZoomSpeaker SelectedSpeakers
        {
            get { return selectedSpeakers; }
            set { SetProperty(ref selectedSpeakers, value); }
        }
        public bool SpeakersEnabled
        {
            get { return speakersEnabled; }
            set { SetProperty(ref speakersEnabled, value); }
        }

        private void OnSystemCamsChanged(IEnumerable<ZoomCamera> cameras)
        {
            // Refills the collection from the service's list. The selection becomes the first
            // entry flagged IsSelected, or null if none is, and the picker is disabled when the
            // list is empty. For example, zero cameras gives SelectedCamera null and
            // CamerasEnabled false. The microphone and speaker versions below work the same way.
            this.Cameras.Clear();
            this.Cameras.AddRange(cameras);
            this.SelectedCamera = this.Cameras.FirstOrDefault(c => c.IsSelected);
            this.CamerasEnabled = this.Cameras.Any();
        }
        private void OnSystemMicsChanged(IEnumerable<ZoomMicrophone> microphones)
        {
            this.Microphones.Clear();
            this.Microphones.AddRange(microphones);
            this.SelectedMicrophone = this.Microphones.FirstOrDefault(m => m.IsSelected);
            this.MicrophonesEnabled = this.Microphones.Any();
        }
        private void OnSystemSpeakersChanged(IEnumerable<ZoomSpeaker> speakers)
        {
            this.Speakers.Clear();
            this.Speakers.AddRange(speakers);
            this.SelectedSpeakers = this.Speakers.FirstOrDefault(s => s.IsSelected);
            this.SpeakersEnabled = this.Speakers.Any();
        }
        private void OnSpeakerSelectionChanged()
        {
            // Does nothing while no speaker is selected, which happens with an empty list or with
            // no entry flagged IsSelected.
            if (SelectedSpeakers != null)
            {
                var res = zoomService.SelectSpeakers(this.SelectedSpeakers);
                if (res.IsError)
                {
                    logger.Error("SelectSpeakers {SpeakersName} {res}", this.SelectedSpeakers.Name, res);
                    // Re-reading the list resets SelectedSpeakers to the entry the service still
                    // reports as selected; the microphone and camera handlers recover the same
                    // way.
                    OnSystemSpeakersChanged(zoomService.GetSystemSpeakers());
                }
            }
        }
        private void OnMicrophoneSelectionChanged()
        {
            if (SelectedMicrophone != null)
            {
                var res = zoomService.SelectMicrophone(this.SelectedMicrophone);
                if (res.IsError)
                {
                    logger.Error("SelectMicrophone {MicrophoneName} {res}", this.SelectedMicrophone.Name, res);
                    OnSystemMicsChanged(zoomService.GetSystemMicrophones());
                }
            }
        }
        private void OnCameraSelectionChanged()
        {
            if (SelectedCamera != null)
            {
                var res = zoomService.SelectCamera(this.SelectedCamera);
                if (res.IsError)
                {
                    logger.Error("SelectCamera {CameraName} {res}", this.SelectedCamera.Name, res);
                    OnSystemCamsChanged(zoomService.GetSystemCameras());
                }
                else
                {
                    // After a camera is selected successfully, the user's video is switched on if
                    // it was off, so the new camera is shown at once. A failure of this second
                    // step is only logged and does not reload the list.
                    var myState = zoomService.GetMyself();
                    if (!myState.IsVideoOn)
                    {
                        res = zoomService.SetMyCameraMutedState(false);
                        if (res.IsError)
                        {
                            logger.Error("SetMyCameraMutedState false {res}", res);
                        }
                    }
                }
            }
        }

        private void OnMicAGCChanged()
        {
            // Sends the value MicAGC holds when the command runs. On failure MicAGC keeps that
            // value until a MicAGCZoomEvent or the next Loaded call replaces it.
            // OnOriginalMicAudioChanged below behaves the same way.
            var res = zoomService.SetMicAGC(MicAGC);
            if (res.IsError)
            {
                logger.Error("SetMicAGC {MicAGC}, {res}", MicAGC, res);
            }
        }
        private void OnOriginalMicAudioChanged()
        {
            var res = zoomService.SetOriginalMicAudio(OriginalMicAudio);
            if (res.IsError)
            {
                logger.Error("SetOriginalMicAudio {OriginalMicAudio}, {res}", OriginalMicAudio, res);
            }
        }
    }
}
