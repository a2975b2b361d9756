/*
 * Wraps a Zoom speaker as a device record, built either from explicit id, name and selection
 * values or read from an SDK speaker info object.
 */
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    /// <summary>
    /// Zoom speaker simple abstraction
    /// </summary>
    public class ZoomSpeaker : ZoomSystemDevice
    {
        public ZoomSpeaker(string speakerId, string name, bool isSelected) : base(speakerId, name, isSelected)
        {
        }

        public ZoomSpeaker(ISpeakerInfoDotNetWrap info) : base(info.GetDeviceId(), info.GetDeviceName(), info.IsSelectedDevice())
        {
        }
    }
}
