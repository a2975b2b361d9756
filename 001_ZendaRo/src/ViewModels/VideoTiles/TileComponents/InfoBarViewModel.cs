/*
 * Backs a tile's info bar with mute, pin, unpin and force-pin commands for one participant. Each
 * command's enabled state comes from the participant's meeting state and the local user's meeting
 * data, and Prism queries it again when an observed property changes. Clear drops both data
 * objects, which disables all four commands.
 */
using Prism.Commands;
using Prism.Mvvm;
using ZendaRo.Services.Zoom;
using ZendaRo.Models;
using ZendaRo.Services.Users;

namespace ZendaRo.ViewModels.VideoTiles.TileComponents
{
  public class InfoBarViewModel : BindableBase
  {
    private readonly IZoomService zoomService;
    private readonly IUsersService usersService;
    private AppUserMeetingData appUserMeetingData;
    private ParticipantData participantData;

    public InfoBarViewModel(IZoomService zoomService, IUsersService usersService, ParticipantData participantData, AppUserMeetingData appUserMeetingData )
    {
      this.zoomService = zoomService;
      this.usersService = usersService;

      AppUserMeetingData = appUserMeetingData;
      ParticipantData = participantData;

      // A nested path re-raises CanExecuteChanged when the named property changes on any object
      // along the path that reports changes. A mute or pin inside the participant's meeting state
      // therefore updates the buttons.
      MuteCommand = new DelegateCommand(OnMute, CanMute)
        .ObservesProperty(() => ParticipantData)
        .ObservesProperty(() => ParticipantData.MeetingState.IsMicMuted)
        .ObservesProperty(() => AppUserMeetingData.IsHost);
      PinCommand = new DelegateCommand(OnPin, CanPin)
        .ObservesProperty(() => ParticipantData)
        .ObservesProperty(() => ParticipantData.MeetingState.IsPinned);
      UnpinCommand = new DelegateCommand(OnUnpin, CanUnpin)
        .ObservesProperty(() => ParticipantData)
        .ObservesProperty(() => ParticipantData.MeetingState.IsPinned);
      ForcePinCommand = new DelegateCommand(OnForcePin, CanForcePin)
        .ObservesProperty(() => AppUserMeetingData.IsHost);
    }

    public DelegateCommand MuteCommand { get; private set; }
    public DelegateCommand PinCommand { get; private set; }
    public DelegateCommand UnpinCommand { get; private set; }
    public DelegateCommand ForcePinCommand { get; private set; }

    public void Clear()
    {
      ParticipantData = null;
      AppUserMeetingData = null;
    }

    public AppUserMeetingData AppUserMeetingData
    {
      get { return appUserMeetingData; }
      set { SetProperty(ref appUserMeetingData, value); }
    }

    public ParticipantData ParticipantData
    {
      get { return participantData; }
      set { SetProperty(ref participantData, value); }
    }

    private bool CanUnpin()
    {
      if (ParticipantData == null)
        return false;

      return ParticipantData.MeetingState.IsPinned;
    }

    /// <summary>
    /// Each execute method checks for a null participant again, because Clear can null it after the
    /// button state was computed.
    /// </summary>
    private void OnUnpin()
    {
      if (ParticipantData != null)
        zoomService.UnpinUser();
    }

    private bool CanPin()
    {
      if (ParticipantData == null)
        return false;

      return !ParticipantData.MeetingState.IsPinned;
    }

    private void OnPin()
    {
      if (ParticipantData != null)
        zoomService.PinUser(ParticipantData.ZoomUserId);
    }

    private bool CanMute()
    {
      if (ParticipantData == null || AppUserMeetingData == null )
        return false;
      
      // A host may mute anyone, and others may mute only their own tile. For example, a non-host
      // with ZoomUserId 7 can mute participant 7 but not participant 9, and nobody can mute a
      // participant whose mic is already muted.
      return (AppUserMeetingData.IsHost || ParticipantData.ZoomUserId == AppUserMeetingData.ZoomUserId)
             && !ParticipantData.MeetingState.IsMicMuted;
    }

    private void OnMute()
    {
      if (ParticipantData != null)
        zoomService.SetMicrophoneMutedState(ParticipantData.ZoomUserId, true);
    }

    private bool CanForcePin()
    {
      return AppUserMeetingData != null && AppUserMeetingData.IsHost;
    }

    private void OnForcePin()
    {
      // The current user is sent along with the target's id. This method does not check host
      // status itself; CanForcePin gates it.
      if( ParticipantData != null )
        zoomService.SendForcePin(usersService.CurrentUser, ParticipantData.ZoomUserId );
    }
  }
}
