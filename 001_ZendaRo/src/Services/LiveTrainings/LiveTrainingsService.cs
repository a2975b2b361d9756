/*
 * Builds the list of live trainings the user can host or join. It reads the user id, fetches the
 * user's recurrent live trainings and upcoming classes in parallel, and turns the kept items into
 * LiveTraining models with a Host or Participant role. StartOrGetJoinData then either starts a
 * hosted training or fetches join data for a participant's existing live.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ZendaRo.Models;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Services.GalsanorApi.DTOs;

namespace ZendaRo.Services.LiveTrainings
{
    public class LiveTrainingsService : ILiveTrainingsService
    {
        private readonly IGalsanorApiService galsanorApiService;

        public LiveTrainingsService(IGalsanorApiService apiService)
        {
            galsanorApiService = apiService;
        }

        public async Task<IEnumerable<LiveTraining>> LoadLiveTrainings()
        {
            var userId = await galsanorApiService.GetGalsanorUserId();
            if (!userId.HasValue)
            {
                // Returns null, not an empty list, when the user id cannot be read.
                return null;
            }

            var recurrentTask = galsanorApiService.GetUserLiveTrainings(userId.Value);
            var activitiesTask = galsanorApiService.GetUserActivities(userId.Value);

            // Both requests run concurrently; the awaits below only read results that are already
            // finished.
            await Task.WhenAll(recurrentTask, activitiesTask);

            var recurrent = await recurrentTask;
            var activities = await activitiesTask;

            var trainings = new List<LiveTraining>();

            // A failed request is skipped, so the list may hold items from only one of the two
            // sources.
            if (!recurrent.IsError)
            {
                trainings.AddRange(recurrent.Data
                    .Where(l => l.TrainerId == userId.Value || l.Participating)
                    .Select(l => new LiveTraining(userId == l.TrainerId ?
                        LiveTrainingRole.Host :
                        LiveTrainingRole.Participant, l))
                    );
            }

            if (!activities.IsError)
            {
                // The conditional operator binds looser than ||. An activity is therefore kept
                // only when IsLive is true and the user is either its trainer or a participant in
                // Remote mode. For example, a remote participant's class with IsLive false is
                // dropped.
                trainings.AddRange(activities.Data
                    .Where(a => a.TrainerId == userId.Value ||
                        (a.ParticipationState == ClassParticipantState.Participant &&
                        a.ParticipationMode == ClassParticipantMode.Remote) ? a.IsLive : false)
                    .Select(a => new LiveTraining(userId == a.TrainerId ?
                        LiveTrainingRole.Host :
                        LiveTrainingRole.Participant, a))
                    ); ;
            }

            return trainings;
        }

        public async Task<RunningLiveTraining> StartOrGetJoinData(LiveTraining liveTraining)
        {
            GalsanorApiResult<LiveJoinDataDTO> liveJoinData = null;

            // Hosts start the live through the endpoint that matches its parent type. Everyone
            // else fetches join data for the existing LiveId, which must have a value.
            if (liveTraining.Role == LiveTrainingRole.Host)
            {
                if (liveTraining.ParentType == LiveParentType.ClassLiveTraining)
                {
                    liveJoinData = await galsanorApiService.StartClassLiveTraining(liveTraining.ParentId);
                }
                else
                {
                    liveJoinData = await galsanorApiService.StartRecurrentLiveTraining(liveTraining.ParentId);
                }
            }
            else
            {
                liveJoinData = await galsanorApiService.GetLiveJoinData(liveTraining.LiveId.Value.ToString());
            }

            // If the request is missing or failed, the method returns null instead of a
            // RunningLiveTraining.
            return liveJoinData?.IsSuccess == true ?
                new RunningLiveTraining(liveJoinData.Data, liveTraining) :
                null;
        }
    }
}
