// Stand-in for the Zoom meeting SDK's .NET wrapper: the customized resource helper. It keeps the
// strings and pictures that replace the meeting UI's own. See README.
using System.Collections.Generic;
using System.IO;

namespace ZOOM_SDK_DOTNET_WRAP
{
    public interface ICustomizedResourceHelperDotNetWrap
    {
        SDKError AddCustomizedStringResource(SDKCustomizedStringType customizedType, string customizedString);
        SDKError AddCustomizedPictureResource(string key, string absoluteResourcePath);
    }

    internal class CustomizedResourceHelperDotNetWrap : ICustomizedResourceHelperDotNetWrap
    {
        internal readonly Dictionary<SDKCustomizedStringType, string> Strings = new Dictionary<SDKCustomizedStringType, string>();
        internal readonly Dictionary<string, string> Pictures = new Dictionary<string, string>();

        public SDKError AddCustomizedStringResource(SDKCustomizedStringType customizedType, string customizedString)
        {
            Strings[customizedType] = customizedString;
            CZoomSDKeDotNetWrap.Log($"AddCustomizedStringResource {customizedType}={customizedString}");
            return SDKError.SDKERR_SUCCESS;
        }

        public SDKError AddCustomizedPictureResource(string key, string absoluteResourcePath)
        {
            if (!File.Exists(absoluteResourcePath))
                return SDKError.SDKERR_INVALID_PARAMETER;
            Pictures[key] = absoluteResourcePath;
            CZoomSDKeDotNetWrap.Log($"AddCustomizedPictureResource {key}={absoluteResourcePath}");
            return SDKError.SDKERR_SUCCESS;
        }
    }
}
