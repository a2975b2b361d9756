/*
 * Tests how the training list is loaded, sorted, refreshed and started, against the fake API and
 * with user 42 signed in. LoadLiveTrainings merges the user's trainings from the live and classes
 * sources, and leaves out a source that fails. The sorter orders the tiles. TrainingListViewModel
 * ignores a refresh while a load is running. StartOrGetJoinData starts the training as host, or
 * fetches join data as a participant.
 */
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZendaRo.Models;
using ZendaRo.Services.GalsanorApi.DTOs;
using ZendaRo.Services.LiveTrainings;
using ZendaRo.ViewModels.Components;
using ZendaRo.ViewModels.Pages;

namespace ZendaRo.Tests
{
    // TrainingListViewModel builds its tiles through CollectionViewSource (WPF), so the tiles' start
    // command and the tile label/visibility converters (IValueConverter, Visibility) do not load here.
    public class TrainingListTests : ZendaRoTest
    {
        /// <summary>
        /// Training 1 is trainer 42's own, so the user is host. Training 2 is one the user takes
        /// part in, so the user is a participant. Training 3 belongs to another trainer, without
        /// participation, so it is left out.
        /// </summary>
        private const string Live = "[" +
            "{\"recurrentLiveTrainingId\":1,\"title\":\"Own live\",\"trainerId\":42}," +
            "{\"recurrentLiveTrainingId\":2,\"title\":\"Joined live\",\"trainerId\":7,\"participating\":true,\"liveId\":500}," +
            "{\"recurrentLiveTrainingId\":3,\"title\":\"Other live\",\"trainerId\":7}]";
        /// <summary>
        /// Class 10 is the user's own live class, so the user is host. Class 11 is live and
        /// attended remotely (mode 1), so the user is a participant. Class 12 is attended locally,
        /// class 13 is not live, and class 14 belongs to another trainer, so all three are left
        /// out.
        /// </summary>
        private const string Classes = "[" +
            "{\"classId\":10,\"name\":\"Own class\",\"trainerId\":42,\"isLive\":true}," +
            "{\"classId\":11,\"name\":\"Remote class\",\"participationState\":1,\"participationMode\":1,\"isLive\":true,\"liveId\":600}," +
            "{\"classId\":12,\"name\":\"Local class\",\"participationState\":1,\"participationMode\":0,\"isLive\":true}," +
            "{\"classId\":13,\"name\":\"Later class\",\"trainerId\":42,\"isLive\":false}," +
            "{\"classId\":14,\"name\":\"Other trainer's class\",\"trainerId\":7,\"isLive\":true}]";

        [Theory]
        [InlineData(200, 200, "Own live Host,Joined live Participant,Own class Host,Remote class Participant")]
        [InlineData(500, 200, "Own class Host,Remote class Participant")]
        [InlineData(200, 404, "Own live Host,Joined live Participant")]
        public async Task LoadLiveTrainings_ListsTheUsersTrainingsOfEachSourceThatAnswers(int liveStatus, int classesStatus, string expected)
        {
            Api.Routes["GET users/42/live"] = (liveStatus, Live);
            Api.Routes["GET users/42/classes"] = (classesStatus, Classes);

            var trainings = await Get<ILiveTrainingsService>().LoadLiveTrainings();

            Assert.Equal(expected, string.Join(",", trainings.Select(t => $"{t.Title} {t.Role}")));
        }

        [Fact]
        public void Sorter_PutsHostedFirstThenRunningThenByTitle()
        {
            TrainingListTileViewModel Tile(LiveTrainingRole role, string title, ulong? liveId) =>
                new TrainingListTileViewModel(new LiveTraining(role, new LiveDataDTO { Title = title, LiveId = liveId }), () => { }, () => true);
            var tiles = new ArrayList
            {
                Tile(LiveTrainingRole.Participant, "A", 1),
                Tile(LiveTrainingRole.Host, "C", null),
                Tile(LiveTrainingRole.Host, "B", null),
                Tile(LiveTrainingRole.Host, "Z", 2),
            };

            // Hosted tiles come first, and among them the running one (Z, which has a live id)
            // leads. B and C follow by title, and the participant tile A comes last even though it
            // is running.
            tiles.Sort(new LiveTrainingsListSorter());

            Assert.Equal("Z,B,C,A", string.Join(",", tiles.Cast<TrainingListTileViewModel>().Select(t => t.LiveTraining.Title)));
        }

        [Fact]
        public void Refresh_IsIgnoredWhileALoadRuns()
        {
            var answers = new TaskCompletionSource<bool>();
            // While the gate's task is unfinished, the fake API holds every answer, which keeps
            // the first load running.
            Api.Gate = answers.Task;
            var list = Get<TrainingListViewModel>();
            list.OnNavigatedTo(Navigation());
            // The first load makes two calls, one to the live source and one to the classes
            // source.
            Assert.True(Until(() => Api.Log.Length == 2));

            list.RefreshLiveTrainingsCommand.Execute();
            answers.SetResult(true);

            Assert.True(Until(() => list.CanExecuteCommands));
            // The refresh made during the load added no calls. Only after the load ends does a
            // second refresh make its two calls.
            Assert.Equal(2, Api.Log.Length);
            list.RefreshLiveTrainingsCommand.Execute();
            Assert.True(Until(() => Api.Log.Length == 4));
        }

        [Theory]
        [InlineData(LiveTrainingRole.Host, false, "POST live/recurrent/7:startLive")]
        [InlineData(LiveTrainingRole.Host, true, "POST live/classes/7:startLive")]
        [InlineData(LiveTrainingRole.Participant, true, "GET live/trainings/500/joindata")]
        public async Task StartOrGetJoinData_HostStartsTheLiveAndParticipantGetsItsJoinData(LiveTrainingRole role, bool isClass, string call)
        {
            // The same join data is returned for every route, so only the called route differs
            // between the host and participant cases.
            Api.Routes[call] = (200, "{\"liveId\":900,\"livePassword\":\"pw\",\"liveHostId\":\"host-id\",\"liveAccessCode\":\"zak\"}");
            var training = isClass ?
                new LiveTraining(role, new ActivityDataDTO { ClassId = 7, LiveId = 500 }) :
                new LiveTraining(role, new LiveDataDTO { RecurrentLiveTrainingId = 7, LiveId = 500 });

            var running = await Get<ILiveTrainingsService>().StartOrGetJoinData(training);

            Assert.Equal(new[] { call }, Api.Log);
            Assert.Equal("900 pw host-id zak", $"{running.LiveId} {running.LivePassword} {running.LiveHostId} {running.LiveAccessCode}");
            Assert.Equal(role, running.Role);
        }

        [Fact]
        public async Task FailedStartCall_GivesNothingToJoin()
        {
            // A 409 answer to the start call gives null, even though the body contains a live id.
            Api.Routes["POST live/recurrent/7:startLive"] = (409, "{\"liveId\":900}");

            Assert.Null(await Get<ILiveTrainingsService>().StartOrGetJoinData(
                new LiveTraining(LiveTrainingRole.Host, new LiveDataDTO { RecurrentLiveTrainingId = 7 })));
        }
    }
}
