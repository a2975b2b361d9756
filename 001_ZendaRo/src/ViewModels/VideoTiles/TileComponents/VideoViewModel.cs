/*
 * Base for video tiles that place a native Zoom video container inside a WPF ControlHost. The
 * view's Loaded, SizeChanged and Unloaded events arrive as commands. The first real size creates
 * the container and then calls the derived class's CreateVideoElements, and later sizes resize it.
 * Unloading uninitializes the container and drops it, so a reload starts over. All sizes passed to
 * the container are in device pixels.
 */
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using ZendaRo.Services.Zoom;
using ZendaRo.Util;
using ZendaRo.Views.VideoTiles.TileComponents;

namespace ZendaRo.ViewModels.VideoTiles.TileComponents
{
  public abstract class VideoViewModel : BindableBase
  {
    protected readonly IZoomService zoomService;
    /// <summary>
    /// Null until a host with a real size has been seen, and null again after unload; the size
    /// handler uses this to tell creation from resizing.
    /// </summary>
    protected IZoomVideoContainer videoContainer;

    protected abstract void CreateVideoElements();

    protected readonly ILogger logger = LogManager.GetCurrentClassLogger();

    private readonly DebounceDispatcher resizeThrottle = new DebounceDispatcher();

    protected VideoViewModel(IZoomService zoomService)
    {
      this.zoomService = zoomService;

      LoadedCommand = new DelegateCommand<ControlHost>(LoadedHandler);
      UnloadedCommand = new DelegateCommand<ControlHost>(UnloadedHandler);
      SizeChangedCommand = new DelegateCommand<ControlHost>(SizeChangedHandler);
    }

    public DelegateCommand<ControlHost> LoadedCommand { get; private set; }
    public DelegateCommand<ControlHost> UnloadedCommand { get; private set; }
    public DelegateCommand<ControlHost> SizeChangedCommand { get; private set; }

    private void LoadedHandler(ControlHost controlHost) 
    {
      Initialize(controlHost);
    }

    private void UnloadedHandler(ControlHost controlHost)
    {
      DestroyVideoContainer();
    }

    /// <summary>
    /// Resizes are throttled to at most one per 125 ms, so dragging a window does not resize the
    /// native container on every event; before the container exists, a real size creates it.
    /// </summary>
    private void SizeChangedHandler(ControlHost controlHost)
    {
      if (videoContainer != null)
      {
        resizeThrottle.Throttle(125, _ =>
          {
            var (width, height) = GetScaledSize(controlHost);
            controlHost.SetSize(width, height);
            // SetPosition takes height before width, as in the creation call. The null check
            // covers an unload that happens before this delayed callback runs.
            videoContainer?.SetPosition(0, 0, height, width);
          });
      }
      else
      {
        Initialize(controlHost);
      }
    }

    private bool Initialize(ControlHost controlHost)
    {
      // A zero-sized host is skipped and the container is created on a later size change; a
      // second Loaded while a container exists does nothing.
      if ((controlHost.ActualWidth > 0) && (controlHost.ActualHeight > 0) && (videoContainer == null))
      {
        var (width, height) = GetScaledSize(controlHost);
        controlHost.SetSize(width, height);

        CreateVideoContainer(controlHost, width, height);
        CreateVideoElements();

        return true;
      }

      return false;
    }
    private (int width, int height) GetScaledSize(FrameworkElement elem)
    {
      var dpiScale = VisualTreeHelper.GetDpi(elem);

      // WPF sizes are device-independent, so they are scaled by the monitor DPI and rounded up.
      // For example, 100.4 wide at a 1.5 scale gives 150.6, which becomes 151 pixels.
      int width = (int)Math.Ceiling(elem.ActualWidth * dpiScale.DpiScaleX);
      int height = (int)Math.Ceiling(elem.ActualHeight * dpiScale.DpiScaleY);

      return (width, height);
    }

    private void CreateVideoContainer(ControlHost controlHost, int width, int height)
    {
      if (videoContainer == null)
      {
        var res = zoomService.CreateVideoContainer(out videoContainer);
        if (res.IsError)
        {
          logger.Error("CreateVideoContainer error: {res}", res);
          return;
        }
        videoContainer.SetPosition(0, 0, height, width);
        // The container is given the host's window handle after its position and size are set.
        res = videoContainer.Initialize(controlHost.Handle);
        if (res.IsError)
        {
          logger.Error("Video Container Initialize error: {res}", res);
        }
      }
    }

    private void DestroyVideoContainer()
    {
      videoContainer?.Uninitialize();
      // Cleared so that the next Loaded or SizeChanged creates a new container.
      videoContainer = null;
    }


  }
}
