/*
 * Video tile view model for a participant's user video. It keeps UserVideoViewModel.ZoomUserId in
 * step with the tile's current participant.
 */
using ZendaRo.Models;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.ViewModels.VideoTiles.TileComponents;
using Prism.Mvvm;

namespace ZendaRo.ViewModels.VideoTiles
{
    public class UserTileViewModel : VideoTileViewModel
    {
        public UserTileViewModel(IZoomService zoomService, IUsersService usersService, ParticipantData participantData, AppUserMeetingData appUserMeetingData)
            : base(zoomService, usersService, participantData, appUserMeetingData)
        {
            VideoTile = new UserVideoViewModel(zoomService);
            // The base constructor has already assigned ParticipantData, but any change callback
            // ran before VideoTile existed. For that reason the id is copied here, and the
            // override below checks VideoTile for null.
            if(participantData != null)
            {
                VideoTile.ZoomUserId = participantData.ZoomUserId;
            }
        }

        public UserVideoViewModel VideoTile { get; set; }

        protected override void OnParticipantChanged(ParticipantData participantData)
        {
            base.OnParticipantChanged(participantData);
            if (VideoTile != null)
            {
                // A null participant clears the id.
                VideoTile.ZoomUserId = participantData?.ZoomUserId;
            }
        }
    }
}
