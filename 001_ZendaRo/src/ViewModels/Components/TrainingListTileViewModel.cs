/*
 * Wraps a LiveTraining for a list tile and exposes a navigation command whose action and enable
 * check are supplied by the caller.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using ZendaRo.Models;

namespace ZendaRo.ViewModels.Components
{
    public class TrainingListTileViewModel : BindableBase
    {
        public TrainingListTileViewModel(LiveTraining liveTraining, Action onNavigateToTrainingVideo, Func<bool> canNavigateToTrainingVideo)
        {
            LiveTraining = liveTraining;

            // The enable check is re-queried when LiveTraining raises change notifications for
            // LiveId or Role.
            NavigateToTrainingCommand = new DelegateCommand(onNavigateToTrainingVideo, canNavigateToTrainingVideo)
                .ObservesProperty(() => LiveTraining.LiveId)
                .ObservesProperty(() => LiveTraining.Role); ;
        }

        public DelegateCommand NavigateToTrainingCommand { get; private set; }

        public LiveTraining LiveTraining { get; private set; }
    }
}
