/*
 * Video tile view model that adds an ActiveVideoViewModel, built from the same Zoom service, to
 * the base tile's info bar. It exposes that video's Started flag on the tile, which reads false
 * while no video view model is set.
 */
using ZendaRo.Models;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.ViewModels.VideoTiles.TileComponents;

namespace ZendaRo.ViewModels.VideoTiles
{
    public class ActiveTileViewModel : VideoTileViewModel
    {
        public ActiveTileViewModel(IZoomService zoomService, IUsersService usersService, ParticipantData participantData, AppUserMeetingData appUserMeetingData)
            : base(zoomService, usersService, participantData, appUserMeetingData)
        {
            VideoTile = new ActiveVideoViewModel(zoomService);
        }

        public ActiveVideoViewModel VideoTile { get; set; }
        public bool Started { get => VideoTile?.Started ?? false; set => VideoTile.Started = value; }
    }
}
