/*
 * Wraps a Zoom camera as a device record, built either from explicit id, name and selection values
 * or read from an SDK camera info object.
 */
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    /// <summary>
    /// Zoom camera simple abstraction
    /// </summary>
    public class ZoomCamera : ZoomSystemDevice
    {
        public ZoomCamera(string cameraId, string name, bool isSelected) : base(cameraId, name, isSelected)
        {
        }

        public ZoomCamera(ICameraInfoDotNetWrap info) : base(info.GetDeviceId(), info.GetDeviceName(), info.IsSelectedDevice())
        {
        }
    }
}
