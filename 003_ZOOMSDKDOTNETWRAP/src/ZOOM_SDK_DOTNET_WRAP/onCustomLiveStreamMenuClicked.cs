/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace ZOOM_SDK_DOTNET_WRAP
{
    public delegate void onCustomLiveStreamMenuClicked();
}
