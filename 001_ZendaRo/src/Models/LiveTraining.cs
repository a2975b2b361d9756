/*
 * Builds a list entry from either of two API records: one constructor maps a recurrent live
 * training, the other a class activity. Each constructor sets ParentType and ParentId to match its
 * source. The protected copy constructor lets a derived type start from an existing entry. Only
 * LiveId can change after construction, and only from a subclass.
 */
using System;
using Prism.Mvvm;
using ZendaRo.Services.GalsanorApi.DTOs;

namespace ZendaRo.Models
{
    /// <summary>
    /// A training of the user's list, from a recurrent live training or from a class. LiveId is
    /// set while a live session exists.
    /// </summary>
    public class LiveTraining : BindableBase
    {
        public LiveTraining(LiveTrainingRole role, LiveDataDTO live)
        {
            Role = role;
            ParentType = LiveParentType.RecurrentLiveTraining;
            ParentId = live.RecurrentLiveTrainingId;
            LiveId = live.LiveId;
            Title = live.Title;
            Description = live.Description;
            // A missing trainer id becomes 0, and the User constructor turns a null nickname into
            // an empty string.
            Host = new User(live.TrainerId ?? 0, live.TrainerNickname, live.TrainerPictureUri);
            ClubName = live.ClubName;
            ClubPictureUri = live.ClubPictureUri;
        }

        public LiveTraining(LiveTrainingRole role, ActivityDataDTO activity)
        {
            Role = role;
            ParentType = LiveParentType.ClassLiveTraining;
            ParentId = activity.ClassId;
            LiveId = activity.LiveId;
            Title = activity.Name;
            Description = activity.Description;
            Host = new User(activity.TrainerId ?? 0, activity.TrainerName, activity.TrainerPictureUri);
            ClubName = activity.ClubName;
            ClubPictureUri = activity.ClubPictureUri;
            // Only the class record carries a start time; an entry from a recurrent training keeps
            // Begin null.
            Begin = activity.Begin;
        }

        /// <summary>
        /// Copies every property, with Host copied by reference, so a subclass such as
        /// RunningLiveTraining keeps the list entry's data and adds its own.
        /// </summary>
        protected LiveTraining(LiveTraining other)
        {
            Role = other.Role;
            ParentType = other.ParentType;
            ParentId = other.ParentId;
            LiveId = other.LiveId;
            Title = other.Title;
            Description = other.Description;
            Host = other.Host;
            ClubName = other.ClubName;
            ClubPictureUri = other.ClubPictureUri;
            Begin = other.Begin;
        }

        public LiveTrainingRole Role { get; }
        public LiveParentType ParentType { get; }
        public int ParentId { get; }
        public ulong? LiveId { get; protected set; }
        public string Title { get; }
        public string Description { get; }
        public User Host { get; }
        public string ClubName { get; }
        public string ClubPictureUri { get; }
        public DateTimeOffset? Begin { get; }
    }
}
