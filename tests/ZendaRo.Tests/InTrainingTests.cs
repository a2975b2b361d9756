/*
 * Tests the in-training view models and services, using the container, the fake API and the fake
 * Zoom service from ZendaRoTest. InfoBar tests check which commands each participant may use and
 * what the commands change in the meeting. DevicesDialog tests check device loading, device
 * switching and how a failed selection falls back. The remaining tests cover who may switch the
 * training state, the status request, and the order of the video tiles.
 */
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Xunit;
using ZendaRo.Models;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.Services.Zoom.Events;
using ZendaRo.ViewModels.Components;
using ZendaRo.ViewModels.VideoTiles;
using ZendaRo.ViewModels.VideoTiles.TileComponents;
using ZendaRo.Views.Layouts;

namespace ZendaRo.Tests
{
    // ControlsViewModel keeps a WPF WindowState field and does not load here; its mute toggles call
    // SetMyMicrophoneMutedState/SetMyCameraMutedState, tested in ZoomServiceTests.
    public class InTrainingTests : ZendaRoTest
    {
        /// <summary>
        /// Builds a participant from a Zoom user id, then applies the app user's id and nickname to
        /// it, as data arriving from the app would.
        /// </summary>
        private static ParticipantData Participant(uint zoomUserId, int userId = 7, string nickname = "Anna")
        {
            var participant = new ParticipantData(new UserStatsEventData { ZoomUserId = zoomUserId, GalsanorUserId = userId });
            participant.Update(new User(userId, nickname, null));
            return participant;
        }

        [Theory]
        // host, own tile, mic muted, pinned -> mute, pin, unpin, force pin
        [InlineData(true, false, false, false, "True True False True")]
        [InlineData(false, true, false, true, "True False True False")]
        [InlineData(false, false, false, false, "False True False False")]
        [InlineData(true, true, true, false, "False True False True")]
        public void InfoBar_CommandRules(bool host, bool ownTile, bool micMuted, bool pinned, string allowed)
        {
            // The local user has Zoom id 5, so passing true for ownTile gives the participant the
            // same id 5 and makes it the user's own tile.
            var me = new AppUserMeetingData { ZoomUserId = 5 };
            me.SetHostStatus(LiveTrainingRole.Host, host);
            var participant = Participant(ownTile ? 5u : 6u);
            participant.MeetingState.IsMicMuted = micMuted;
            participant.MeetingState.IsPinned = pinned;
            var bar = new InfoBarViewModel(Get<IZoomService>(), Get<IUsersService>(), participant, me);

            // The expected string lists CanExecute for mute, pin, unpin and force pin, in that
            // order. For example, a host viewing someone else's unmuted, unpinned tile gets "True
            // True False True": unpin is off because nothing is pinned.
            Assert.Equal(allowed, string.Join(" ", bar.MuteCommand.CanExecute(), bar.PinCommand.CanExecute(), bar.UnpinCommand.CanExecute(), bar.ForcePinCommand.CanExecute()));
            // After Clear, every command is disabled, whatever the rules allowed before.
            bar.Clear();
            Assert.False(bar.MuteCommand.CanExecute() || bar.PinCommand.CanExecute() || bar.UnpinCommand.CanExecute() || bar.ForcePinCommand.CanExecute());
        }

        [Fact]
        public async Task InfoBarCommands_MutePinAndForcePinInTheMeeting()
        {
            await SignIn();
            var forcePins = Record<ForcePinZoomEvent, UserPinnedStatus>();
            // InMeeting returns the fake Zoom service already in a meeting, with the local user
            // set as host.
            var zoom = InMeeting(host: true);
            var myself = zoom.GetMyself();
            var me = Get<AppUserMeetingData>();
            me.ZoomUserId = myself.ZoomUserId;
            me.SetHostStatus(LiveTrainingRole.Host, myself.IsZoomHost);
            // The bar is built on the user's own tile, so every command below acts on the local
            // user.
            var bar = new InfoBarViewModel(zoom, Get<IUsersService>(), new ParticipantData(myself), me);
            var muteChanges = 0;
            bar.MuteCommand.CanExecuteChanged += (s, e) => muteChanges++;

            bar.MuteCommand.Execute();
            // The participant is refreshed from Zoom after muting, so the bar sees the mic as
            // muted and the pin command sees current state.
            bar.ParticipantData.Update(zoom.GetMyself());
            bar.PinCommand.Execute();
            bar.ForcePinCommand.Execute();

            Assert.True(zoom.GetMyself().IsMicMuted);
            // Muting has to raise CanExecuteChanged and then disable mute, because the mic is
            // already muted.
            Assert.True(muteChanges > 0 && !bar.MuteCommand.CanExecute());
            Assert.Equal(myself.ZoomUserId, zoom.GetPinnedUserId());
            // Force pin also publishes exactly one ForcePinZoomEvent, which carries the pinned
            // user's Zoom id.
            Assert.Equal(myself.ZoomUserId, forcePins.Single().ZoomUserId);
        }

        [Fact]
        public void DevicesDialog_ListsTheDevicesAndSelectedCameraTurnsVideoOn()
        {
            var zoom = InMeeting(host: false);
            // The camera is muted first, so the test can show that picking a camera turns video
            // back on.
            zoom.SetMyCameraMutedState(true);
            var dialog = Get<DevicesDialogViewModel>();

            dialog.LoadedCommand.Execute();
            // On load, the dialog selects the devices in use, here camera-1, mic-1 and speaker-1,
            // and enables all three device lists.
            Assert.Equal("camera-1 mic-1 speaker-1 True True True", string.Join(" ", dialog.SelectedCamera.DeviceId, dialog.SelectedMicrophone.DeviceId, dialog.SelectedSpeakers.DeviceId, dialog.CamerasEnabled, dialog.MicrophonesEnabled, dialog.SpeakersEnabled));
            dialog.SelectedCamera = dialog.Cameras[1];
            dialog.CameraSelectionChangedCommand.Execute();
            // Turning off automatic gain control takes effect only through MicAGCChangedCommand,
            // which pushes the value to Zoom.
            dialog.MicAGC = false;
            dialog.MicAGCChangedCommand.Execute();

            Assert.True(zoom.GetSystemCameras().Last().IsSelected);
            Assert.True(zoom.GetMyself().IsVideoOn);
            Assert.False(zoom.GetMicAGC());
        }

        [Fact]
        public void DevicesDialog_FailedSelectionReloadsTheDeviceInUse()
        {
            InMeeting(host: false);
            var dialog = Get<DevicesDialogViewModel>();
            dialog.LoadedCommand.Execute();

            // These devices do not exist in the fake service, so each selection fails and the
            // dialog has to reload the device that is still in use.
            dialog.SelectedCamera = new ZoomCamera("unplugged", "Unplugged", false);
            dialog.CameraSelectionChangedCommand.Execute();
            dialog.SelectedMicrophone = new ZoomMicrophone("unplugged", "Unplugged", false);
            dialog.MicrophoneSelectionChangedCommand.Execute();
            dialog.SelectedSpeakers = new ZoomSpeaker("unplugged", "Unplugged", false);
            dialog.SpeakerSelectionChangedCommand.Execute();

            Assert.Equal("camera-1 mic-1 speaker-1", string.Join(" ", dialog.SelectedCamera.DeviceId, dialog.SelectedMicrophone.DeviceId, dialog.SelectedSpeakers.DeviceId));
        }

        // TrainingBarViewModel's switch is one async method whose state machine also shows the
        // confirmation TextDialog (WPF): Mono cannot compile it, so its order (server, then chat) and
        // rollback do not run here. Its command rule and the two calls it makes are tested.
        [Fact]
        public void TrainingBar_SwitchIsTheHostsOnly()
        {
            var me = Get<AppUserMeetingData>();
            var bar = Get<TrainingBarViewModel>();
            // The same command is checked three times: as a participant, as host, and as host
            // while a switch is running. Only the host case allows it.
            var participant = bar.SwitchTrainingStateCommand.CanExecute(false);

            me.SetHostStatus(LiveTrainingRole.Host, true);
            var host = bar.SwitchTrainingStateCommand.CanExecute(false);
            // A switch in progress disables the command even for the host, so a second switch
            // cannot start.
            bar.IsSwitchingTrainingState = true;

            Assert.Equal("False True False", string.Join(" ", participant, host, bar.SwitchTrainingStateCommand.CanExecute(false)));
        }

        [Theory]
        [InlineData(204, null)]
        [InlineData(500, "HTTP Error: InternalServerError")]
        public async Task TrainingStateCall_PostsTheStateOfTheMeetingsTraining(int status, string error)
        {
            // Routes map a method and path to a status code and body; 204 counts as success, and
            // 500 becomes the error text.
            Api.Routes["POST live/trainings/123/Status"] = (status, "");

            var result = await Get<IGalsanorApiService>().SetLiveTrainingStatus("123", LiveTrainingState.Running);

            Assert.Equal(error, result.Error);
            Assert.Equal(new[] { "POST live/trainings/123/Status 1" }, Api.Log);
        }

        [Fact]
        public void TileSorter_PutsHostThenAppUserThenByNicknameAndZoomId()
        {
            // UserTileViewModel's constructor makes a video view model with WPF command types, so
            // the tiles are made without it; the sorter reads only their ParticipantData.
            UserTileViewModel Tile(ParticipantData participant)
            {
                // GetUninitializedObject creates the tile without running its constructor, so none
                // of the WPF types it would build are needed.
                var tile = (UserTileViewModel)FormatterServices.GetUninitializedObject(typeof(UserTileViewModel));
                // Reflection sets the private participantData field on the base class, because the
                // sorter reads only that data.
                typeof(VideoTileViewModel).GetField("participantData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(tile, participant);
                return tile;
            }
            var tiles = new ArrayList
            {
                Tile(Participant(5, 8, "Bob")),
                Tile(Participant(4, 9, "Anna")),
                Tile(Participant(2, 42, "Zed")),
                Tile(Participant(3, 10, "Anna")),
                Tile(Participant(1, 7, "Zoe")),
            };

            // The host is user 7, Zoe, Zoom id 1, and goes first. The app user is 42, Zed, id 2,
            // and goes second. The two Annas tie on nickname and fall back to Zoom id, 3 before 4.
            // Bob, id 5, comes last.
            tiles.Sort(new TileSorter(hostGalsanorUserId: 7, appUserGalsanorUserId: 42));

            Assert.Equal("1,2,3,4,5", Seq(tiles.Cast<UserTileViewModel>().Select(t => t.ParticipantData.ZoomUserId)));
        }
    }
}
