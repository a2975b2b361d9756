using Newtonsoft.Json;
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    /// <summary>
    /// Abstract base class for supporting zoom camera, microphone and speaker devices
    /// </summary>
    public abstract class ZoomSystemDevice
    {
        /// <summary>
        /// Values are fixed after construction; a device change requires a new instance.
        /// </summary>
        protected ZoomSystemDevice(string deviceId, string name, bool isSelected)
        {
            DeviceId = deviceId;
            Name = name;
            IsSelected = isSelected;
        }

        /// <summary>
        /// System id of the device. 
        /// Could be empty if it is 'default' device
        /// </summary>
        public string DeviceId { get; private set; }

        /// <summary>
        /// System name of the device provided by Windows (??)
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Flag if the device is selected in the zoom meeting + windows
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Serializes all public properties as one JSON line for logging.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this, Formatting.None);
    }
}
