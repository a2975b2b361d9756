/*
 * Video tile for an active-video element: it adds that element to the container its base class
 * creates and keeps the element's started state in step with Started.
 */
using Prism.Mvvm;
using System.Windows.Interop;
using ZendaRo.Services.Zoom;

namespace ZendaRo.ViewModels.VideoTiles.TileComponents
{
  public class ActiveVideoViewModel : VideoViewModel
  {
    private IZoomActiveVideoElement activeVideoElement;
    private bool started = false;

    public ActiveVideoViewModel(IZoomService zoomService) : base(zoomService)
    {
    }

    public bool Started
    {
      get { return started; }
      set
      {
        if (SetProperty(ref started, value))
        {
          // Before the element exists the value is only stored; CreateVideoElements applies it
          // once the element has been added.
          activeVideoElement?.SetStarted(value);
        }
      }

    }
    protected override void CreateVideoElements()
    {
      var res = videoContainer.AddActiveVideoElement(out activeVideoElement);
      if (res.IsError)
      {
        logger.Error("AddActiveVideoElement error: {res}", res);
        return;
      }
      activeVideoElement.SetStarted(Started);
    }
  }
}
