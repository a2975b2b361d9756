/*
 * Defines the platform web API: looking up users and avatars, listing a user's live trainings and
 * class activities, and starting, joining, setting the status of, terminating and reporting
 * presence in a live training. GetGalsanorUserId returns a nullable id, and every other call wraps
 * its outcome in a GalsanorApiResult. Live sessions are addressed by string ids, while starts take
 * integer recurrent training or class ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZendaRo.Services.GalsanorApi.DTOs;

namespace ZendaRo.Services.GalsanorApi
{
    public interface IGalsanorApiService
    {
        Task<int?> GetGalsanorUserId();
        Task<GalsanorApiResult<UserAvatarDTO>> GetGalsanorUserAvatar(int userId);
        Task<GalsanorApiResult<UserDTO>> GetGalsanorUser(int userId);
        Task<GalsanorApiResult<IEnumerable<LiveDataDTO>>> GetUserLiveTrainings(int userId);
        Task<GalsanorApiResult<IEnumerable<ActivityDataDTO>>> GetUserActivities(int userId);
        Task<GalsanorApiResult<LiveJoinDataDTO>> GetLiveJoinData(string liveId);
        Task<GalsanorApiResult> SetLiveTrainingStatus(string liveId, LiveTrainingState state);
        Task<GalsanorApiResult<LiveJoinDataDTO>> StartRecurrentLiveTraining(int recurrentLiveTrainingId);
        Task<GalsanorApiResult<LiveJoinDataDTO>> StartClassLiveTraining(int classId);
        Task<GalsanorApiResult> TerminateLiveTraining(string liveId);
        Task<GalsanorApiResult> UpdatePresence(string liveId);
    }
}
