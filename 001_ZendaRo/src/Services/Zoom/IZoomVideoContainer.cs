using System;

namespace ZendaRo.Services.Zoom
{
    /// <summary>
    /// Native video container inside a host window; its elements render the videos.
    /// </summary>
    public interface IZoomVideoContainer
    {
        ZoomResult SetPosition(int top, int left, int bottom, int right);
        ZoomResult Initialize(IntPtr hWnd);
        ZoomResult Uninitialize();
        ZoomResult AddActiveVideoElement(out IZoomActiveVideoElement videoElement);
        ZoomResult AddUserVideoElement(out IZoomUserVideoElement videoElement);
    }

    public interface IZoomVideoElement
    {
        ZoomResult SetPosition(int top, int left, int bottom, int right);
        ZoomResult Uninitialize(bool skipInternal);
    }

    /// <summary>
    /// Element that shows whoever is the active video.
    /// </summary>
    public interface IZoomActiveVideoElement : IZoomVideoElement
    {
        ZoomResult SetStarted(bool started);
    }

    /// <summary>
    /// Element that shows one user's video; null shows nobody.
    /// </summary>
    public interface IZoomUserVideoElement : IZoomVideoElement
    {
        ZoomResult ShowUser(uint? userId);
    }
}
