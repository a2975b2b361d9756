/*
 * Wraps a Zoom microphone as a device record, built either from explicit id, name and selection
 * values or read from an SDK microphone info object.
 */
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    /// <summary>
    /// Zoom microphone simple abstraction
    /// </summary>
    public class ZoomMicrophone : ZoomSystemDevice
    {
        public ZoomMicrophone(string micId, string name, bool isSelected) : base(micId, name, isSelected)
        {
        }

        public ZoomMicrophone(IMicInfoDotNetWrap info) : base(info.GetDeviceId(), info.GetDeviceName(), info.IsSelectedDevice())
        {
        }
    }
}
