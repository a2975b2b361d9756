using System.Runtime.InteropServices;
using System.Windows;

namespace zoom_sdk_demo
{
    /// <summary>
    /// The object MainWindow hands to the page as window.chrome.webview.hostObjects.native.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Interop
    {
        internal MainWindow mainWindow;

        /// <summary>The page's messages: a JSON object whose "type" names what to do.</summary>
        public void sendMessage(string json) => mainWindow.onMessageReceived(json);

        // The page's alert and confirm, redirected here since the default script dialogs are off.
        public void alertMessage(string message) => MessageBox.Show(mainWindow, message);

        public bool confirmMessage(string message) =>
            MessageBox.Show(mainWindow, message, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK;
    }
}
