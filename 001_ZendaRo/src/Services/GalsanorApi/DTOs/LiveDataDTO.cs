/*
 * Holds one recurrent live training from the user live request. LiveTrainingsService keeps it when
 * the user is its trainer or Participating is true, and makes the user Host when TrainerId
 * matches.
 */
namespace ZendaRo.Services.GalsanorApi.DTOs
{
    public class LiveDataDTO
    {
        public int RecurrentLiveTrainingId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int? TrainerId { get; set; }
        public string TrainerNickname { get; set; }
        public string TrainerPictureUri { get; set; }
        public int ClubId { get; set; }
        public string ClubName { get; set; }
        public string ClubPictureUri { get; set; }
        public ulong? LiveId { get; set; }

        public bool Participating { get; set; }
    }
}
