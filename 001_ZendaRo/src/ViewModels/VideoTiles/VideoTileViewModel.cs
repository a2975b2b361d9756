/*
 * Base for video tile view models. It holds the tile's participant and an info bar, and routes
 * each change of ParticipantData through the virtual OnParticipantChanged so subclasses can update
 * their own parts.
 */
using Unity;
using ZendaRo.Models;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.Util;
using ZendaRo.ViewModels.VideoTiles.TileComponents;
using Prism.Ioc;
using Prism.Mvvm;
using Microsoft.AppCenter.Crashes;

namespace ZendaRo.ViewModels.VideoTiles
{
    public abstract class VideoTileViewModel : BindableBase
    {
        private ParticipantData participantData;

        public InfoBarViewModel InfoBar { get; set; }

        public VideoTileViewModel(IZoomService zoomService, IUsersService usersService, ParticipantData participantData, AppUserMeetingData appUserMeetingData)
        {
            // InfoBar has to exist before ParticipantData is assigned, because the change callback
            // writes to it.
            InfoBar = new InfoBarViewModel(zoomService, usersService, participantData, appUserMeetingData);
            ParticipantData = participantData;
        }

        public ParticipantData ParticipantData
        {
            get => participantData;
            set
            {
                // SetProperty runs the callback only when the value differs. A null participant at
                // construction therefore triggers no callback. A non-null one runs any override
                // before the derived constructor body.
                SetProperty(ref participantData, value, () =>
                {
                    OnParticipantChanged(value);
                });
            }
        }

        protected virtual void OnParticipantChanged(ParticipantData value)
        {
            InfoBar.ParticipantData = value;
        }
    }
}
