/*
 * Video tile for one user: it adds a user-video element to the base class's container and points
 * that element at ZoomUserId, which may be null.
 */
using Prism.Mvvm;
using ZendaRo.Services.Zoom;

namespace ZendaRo.ViewModels.VideoTiles.TileComponents
{
  public class UserVideoViewModel : VideoViewModel
  {
    private IZoomUserVideoElement userVideoElement;
    private uint? zoomUserId;

    public UserVideoViewModel(IZoomService zoomService) : base(zoomService)
    {
    }

    public uint? ZoomUserId
    {
      get
      {
        return zoomUserId;
      }

      set
      {
        if (SetProperty(ref zoomUserId, value))
        {
          // Before the element exists only the id is stored; CreateVideoElements passes it on once
          // the element has been added.
          userVideoElement?.ShowUser(value);
        }
      }
    }

    protected override void CreateVideoElements()
    {
      var res = videoContainer.AddUserVideoElement(out userVideoElement);
      if (res.IsError)
      {
        logger.Error("AddUserVideoElement error: {res}", res);
        return;
      }
      userVideoElement.ShowUser(ZoomUserId);
    }
  }
}
