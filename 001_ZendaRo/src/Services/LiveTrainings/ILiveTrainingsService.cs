/*
 * Loads the user's training list and, for one entry, returns a RunningLiveTraining with the data
 * to join its session.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZendaRo.Models;

namespace ZendaRo.Services.LiveTrainings
{
    public interface ILiveTrainingsService
    {
        Task<IEnumerable<LiveTraining>> LoadLiveTrainings();
        Task<RunningLiveTraining> StartOrGetJoinData(LiveTraining liveTraining);
    }
}
