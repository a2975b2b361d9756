/*
 * Hosts a local web page in WebView2 and relays between that page and the Zoom SDK wrapper. The
 * page sends JSON messages that onMessageReceived dispatches by their "type" field. The SDK side
 * answers with plain string messages posted back to the page. InitSDK initializes the SDK,
 * registers the meeting-status and authentication callbacks, fills the shared authParam and starts
 * authentication. onAuthenticationReturn then reports the outcome. startMeeting and joinMeeting
 * share the uiCallbacksAdded flag so the invite and live-stream handlers are added once. One tray
 * icon is reused for every notification and is disposed when the window closes.
 */
using System;
using System.Windows;
using ZOOM_SDK_DOTNET_WRAP;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace zoom_sdk_demo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Filled from the initSDK message just before authSDK reads it; it holds nothing until
        /// then.
        /// </summary>
        private AuthParam authParam;
        /// <summary>
        /// Shared by startMeeting and joinMeeting, so whichever runs first registers the UI
        /// callbacks for the window's lifetime.
        /// </summary>
        private bool uiCallbacksAdded;
        /// <summary>
        /// One tray icon reused by every showNotification message; it becomes visible on first use
        /// and is disposed in Wnd_Closing.
        /// </summary>
        private NotifyIcon notify = new NotifyIcon();
        public MainWindow()
        {
            InitializeComponent();
            // InitializeAsync is async void, so the constructor returns before the WebView2 core
            // exists; webView.CoreWebView2 stays null until its first await completes.
            InitializeAsync();
        }

        async void InitializeAsync()
        {
            bool isDebug = false;

            await webView.EnsureCoreWebView2Async(null);
            if (!isDebug)
            {
                // Serves the local folder under a virtual https host name, so the address used
                // below loads index.html from disk instead of the network.
                webView.CoreWebView2.SetVirtualHostNameToFolderMapping("FenraVan", "fenravan", CoreWebView2HostResourceAccessKind.Allow);
                webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
            }
            // Unlike the settings above, these apply whether or not the debug address is used.
            webView.CoreWebView2.Settings.IsGeneralAutofillEnabled = false;
            webView.CoreWebView2.Settings.IsPasswordAutosaveEnabled = false;
            Interop interop = new Interop();
            interop.mainWindow = this;
            // Registered before Source is set, so scripts on the first page can already reach the
            // "native" host object.
            webView.CoreWebView2.AddHostObjectToScript("native", interop);
            // Runs on every new document before the page's own scripts, so alert and confirm calls
            // go to the host object rather than the browser's dialogs.
            await webView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("window.alert = (message) => window.chrome.webview.hostObjects.native.alertMessage(message);");
            await webView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("window.confirm = (message) => window.chrome.webview.hostObjects.native.confirmMessage(message);");
            // Set last, after the host object and startup scripts are in place.
            webView.Source = new Uri(isDebug ? "http://localhost:8080" : "https://FenraVan/index.html");
        }

        /// <summary>
        /// Registered in InitSDK; only the in-meeting and ended statuses reach the page, and
        /// iResult is not used.
        /// </summary>
        public void onMeetingStatusChanged(MeetingStatus status, int iResult) {
            if (status == MeetingStatus.MEETING_STATUS_INMEETING) {
                webView.CoreWebView2.PostWebMessageAsString("Meeting Room Just Entered");
            } else if (status == MeetingStatus.MEETING_STATUS_ENDED) {
                webView.CoreWebView2.PostWebMessageAsString("Meeting Just Ended");
            }
            
        }

        /// <summary>
        /// A null or empty string is ignored; anything else must parse as a JSON object. Every
        /// branch compares against the single "type" value, so at most one runs, and an unknown
        /// type does nothing.
        /// </summary>
        async public void onMessageReceived(string json)
        {
            if (string.IsNullOrEmpty(json)) return;
            
            JObject message = JObject.Parse(json);
            string type = (string)message["type"];
            if (type == "initSDK")
            {
                this.InitSDK(message);
            }
            if (type == "startMeeting")
            {
                this.startMeeting(message);
            }
            if (type == "joinMeeting")
            {
                this.joinMeeting(message);
            }
            if (type == "openWindow")
            {
                // The new window gets no host object or startup scripts, so its page cannot call
                // back into this class.
                Window newWindow = new Window();
                WebView2 newWebView = new WebView2();
                newWindow.Content = newWebView;
                newWindow.Title = "FenraVan";
                newWindow.Show();
                await newWebView.EnsureCoreWebView2Async(null);
                newWebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                newWebView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                newWebView.Source = new Uri((string)message["url"]);
                string inject = (string)message["inject"];
                if (!string.IsNullOrEmpty(inject))
                {
                    // The injected script waits a fixed 1300 ms after navigation starts, not for a
                    // load event. It runs on whatever page is loaded then, and its result is not
                    // awaited.
                    await Task.Delay(1300);
                    newWebView.ExecuteScriptAsync(inject);
                }
            }
            if (type == "openLink")
            {
                Uri link;
                // Only absolute http or https URLs are handed to the shell to open in the default
                // browser; anything else is silently dropped.
                if (Uri.TryCreate((string)message["url"], UriKind.Absolute, out link)
                    && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(new ProcessStartInfo { FileName = link.AbsoluteUri, UseShellExecute = true });
                }
            }
            if (type == "openSettings")
            {
                // Held as ValueType because ref arguments must match the parameter's declared type
                // exactly.
                ValueType showSettingsDlgParam = new ShowSettingDlgParam { bShow = true };
                CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().ShowSettingDlg(ref showSettingsDlgParam);
            }
            if (type == "copyText")
            {
                // The Windows Forms clipboard throws on null or empty text, so a message without
                // "text" fails here.
                System.Windows.Forms.Clipboard.SetText((string)message["text"]);
            }
            if (type == "showNotification")
            {
                // The icon is set before Visible because the tray shows nothing without one; 3000
                // is the balloon timeout in milliseconds.
                notify.Icon = Properties.Resources.app;
                notify.Visible = true;
                notify.ShowBalloonTip(3000, (string)message["title"], (string)message["body"], ToolTipIcon.None);
            }
            if (type == "alertNotification")
            {
                // Modal, so this handler does not continue until the box is dismissed.
                System.Windows.MessageBox.Show((string)message["message"]);
            }
            if (type == "scheduleICS")
            {
                string fileName = Path.GetTempPath()+Guid.NewGuid().ToString()+".ics";
                Console.WriteLine(fileName);
                File.WriteAllText(fileName, (string)message["ics"]);
                // The shell opens the .ics with whatever application is associated with that
                // extension.
                Process.Start(new ProcessStartInfo { FileName = fileName, UseShellExecute = true });
            }
        }
        private void startMeeting(JObject message) 
        {
            // Captured by the invite callback, so meeting number, topic, password and URL are read
            // at click time, not at registration.
            var service = CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap();
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().EnableInviteLinkOnMeetingUI(false);
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().HideCopyUrlOnInviteWindow(true);
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().HidePollOnMeetingUI(true);
            // Turned on together with the live-stream callback registered below, which posts those
            // menu clicks to the page.
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().RedirectClickCustomLiveStreamMenuEvent(true);
            // Added once: each start or join adding them again would post every click twice.
            if (!uiCallbacksAdded)
            {
                CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetUIController().Add_CB_onInviteBtnClicked(() =>
                {
                    // The page receives the prefix "Invite Button Clicked " followed by a JSON
                    // object with id, title, password and inviteUrl, and must strip the prefix
                    // before parsing.
                    webView.CoreWebView2.PostWebMessageAsString("Invite Button Clicked " + JObject.FromObject(new {id=service.GetMeetingInfo().GetMeetingNumber().ToString(), title=service.GetMeetingInfo().GetMeetingTopic(), password=service.GetMeetingInfo().GetMeetingPassword(), inviteUrl=service.GetMeetingInfo().GetJoinMeetingUrl()}).ToString());
                });
                CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetUIController().Add_CB_onCustomLiveStreamMenuClicked(() =>
                {
                    webView.CoreWebView2.PostWebMessageAsString("Live Stream Clicked");
                });
            }
            // Set even if Start fails, so a later attempt never re-adds the handlers.
            uiCallbacksAdded = true;
            StartParam param = new StartParam();
            param.userType = SDKUserType.SDK_UT_WITHOUT_LOGIN;
            StartParam4WithoutLogin paramWithoutLogin = new StartParam4WithoutLogin();
            // The number arrives as a string, e.g. "85012345678" becomes 85012345678; a missing or
            // non-numeric value throws before Start is called.
            paramWithoutLogin.meetingNumber = UInt64.Parse((string)message["meetingNumber"]);
            paramWithoutLogin.userZAK = (string)message["zoomAccessToken"];
            paramWithoutLogin.userName = (string)message["userName"];
            paramWithoutLogin.zoomuserType = ZoomUserType.ZoomUserType_APIUSER;
            paramWithoutLogin.customer_key = (string)message["customerKey"];
            // noVideo and noAudio are optional; when absent the parameter keeps its default value.
            if (message.ContainsKey("noVideo")) {
                paramWithoutLogin.isVideoOff = (bool)message["noVideo"];
            }
            if (message.ContainsKey("noAudio")) {
                paramWithoutLogin.isAudioOff = (bool)message["noAudio"];
            }
            param.withoutloginStart = paramWithoutLogin;
            // This is only the immediate result code; actually entering the meeting is reported
            // separately through onMeetingStatusChanged.
            SDKError error = CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Start(param);
            if (error == SDKError.SDKERR_SUCCESS) {
                webView.CoreWebView2.PostWebMessageAsString("Start Meeting Success");
            } else {
                webView.CoreWebView2.PostWebMessageAsString("Start Meeting Error");
            }
        }
        /// <summary>
        /// Mirrors startMeeting, but without the copy-URL setting or an access token, and with an
        /// optional password.
        /// </summary>
        private void joinMeeting(JObject message)
        {
            var service = CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap();
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().EnableInviteLinkOnMeetingUI(false);
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().HidePollOnMeetingUI(true);
            CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetMeetingConfiguration().RedirectClickCustomLiveStreamMenuEvent(true);
            // Added once: each start or join adding them again would post every click twice.
            if (!uiCallbacksAdded)
            {
                CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetUIController().Add_CB_onInviteBtnClicked(() =>
                {
                    webView.CoreWebView2.PostWebMessageAsString("Invite Button Clicked " + JObject.FromObject(new { id = service.GetMeetingInfo().GetMeetingNumber().ToString(), title = service.GetMeetingInfo().GetMeetingTopic(), password = service.GetMeetingInfo().GetMeetingPassword(), inviteUrl = service.GetMeetingInfo().GetJoinMeetingUrl() }).ToString());
                });
                CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().GetUIController().Add_CB_onCustomLiveStreamMenuClicked(() =>
                {
                    webView.CoreWebView2.PostWebMessageAsString("Live Stream Clicked");
                });
            }
            uiCallbacksAdded = true;
            JoinParam param = new JoinParam();
            param.userType = SDKUserType.SDK_UT_WITHOUT_LOGIN;
            JoinParam4WithoutLogin paramWithoutLogin = new JoinParam4WithoutLogin();
            paramWithoutLogin.meetingNumber = UInt64.Parse((string)message["meetingNumber"]);
            paramWithoutLogin.userName = (string)message["userName"];
            paramWithoutLogin.customer_key = (string)message["customerKey"];
            if (message.ContainsKey("noVideo"))
            {
                paramWithoutLogin.isVideoOff = (bool)message["noVideo"];
            }
            if (message.ContainsKey("noAudio"))
            {
                paramWithoutLogin.isAudioOff = (bool)message["noAudio"];
            }
            if (message.ContainsKey("password"))
            {
                // Only set when the key exists; otherwise psw keeps its default value.
                paramWithoutLogin.psw = (string)message["password"];
            }
            param.withoutloginJoin = paramWithoutLogin;
            SDKError error = CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Join(param);
            if (error == SDKError.SDKERR_SUCCESS)
            {
                webView.CoreWebView2.PostWebMessageAsString("Join Meeting Success");
            }
            else
            {
                webView.CoreWebView2.PostWebMessageAsString("Join Meeting Error");
            }
        }

        public void onAuthenticationReturn(AuthResult ret)
        {
            if (ret == AuthResult.AUTHRET_SUCCESS)
            {
                webView.CoreWebView2.PostWebMessageAsString("SDK Initialized");
                // Runs only after successful authentication, so the settings service is usable
                // here.
                string recordingPath = CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetRecordingSettings().GetRecordingPath();
                // Only the recording folder's own name loses the word; the folders above it stay.
                if(Path.GetFileName(recordingPath).Contains("Zoom"))
                {
                    // E.g. C:\Docs\Zoom becomes C:\Docs, because combining a directory with an
                    // empty name returns the directory. D:\Rec\MyZoomFiles becomes D:\Rec\MyFiles.
                    // The match is case-sensitive, so "zoom" is left alone.
                    CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetRecordingSettings().SetRecordingPath(Path.Combine(Path.GetDirectoryName(recordingPath), Path.GetFileName(recordingPath).Replace("Zoom", "")));
                }
                // args[0] is the executable path, so args[1] is the first user-supplied argument;
                // only that one is forwarded.
                String[] args = Environment.GetCommandLineArgs();
                if(args.Length < 2)
                {
                    return;
                }
                webView.CoreWebView2.PostWebMessageAsString("Open Invite "+args[1]);
            } 
            else 
            {
                // No retry follows; the page decides what to do after this message.
                webView.CoreWebView2.PostWebMessageAsString("SDK Auth Error");
            }
        }
        public void onLoginRet(LOGINSTATUS ret, IAccountInfo pAccountInfo, LOGINFAILREASON reason) {
        }
        public void onLogout() { 
        }
        /// <summary>
        /// Reads the authParam filled in InitSDK; the outcome arrives later through
        /// onAuthenticationReturn, not as a return value.
        /// </summary>
        private void authSDK()
        {
            CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().SDKAuth(authParam);
        }
        private void InitSDK(JObject message)
        {
            // The customized strings and pictures are added before Initialize; all four picture
            // keys point at the same small.png beside the executable.
            CZoomSDKeDotNetWrap.Instance.RetrieveCustomizedResourceHelperWrap().AddCustomizedStringResource(SDKCustomizedStringType.SDK_Customized_Title_App, "FenraVan");
            CZoomSDKeDotNetWrap.Instance.RetrieveCustomizedResourceHelperWrap().AddCustomizedPictureResource("ZOOMAPPICON.PNG", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.png"));
            CZoomSDKeDotNetWrap.Instance.RetrieveCustomizedResourceHelperWrap().AddCustomizedPictureResource("ICON_TOAST_ZOOM.PNG", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.png"));
            CZoomSDKeDotNetWrap.Instance.RetrieveCustomizedResourceHelperWrap().AddCustomizedPictureResource("ICON_ZOOM_AVATAR.PNG", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.png"));
            CZoomSDKeDotNetWrap.Instance.RetrieveCustomizedResourceHelperWrap().AddCustomizedPictureResource("G_LOGO_ZOOM.SVG", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.png"));
            InitParam initParam = new InitParam();
            initParam.web_domain = "https://zoom.us";
            initParam.support_url = "https://help-desk.example/";
            initParam.brand_name = "FenraVan";
            initParam.config_opts.customized_language.language_name = "custom";
            // The custom language file is loaded from the application's base directory by file
            // path.
            initParam.config_opts.customized_language.language_info = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localization.xml");
            initParam.config_opts.customized_language.langType = CustomizedLanguageType.CustomizedLanguage_FilePath;
            // On failure no callbacks are registered and no authentication is attempted.
            SDKError error = CZoomSDKeDotNetWrap.Instance.Initialize(initParam);
            if (error != SDKError.SDKERR_SUCCESS)
            {
                webView.CoreWebView2.PostWebMessageAsString("SDK Init Error");
            }
            else
            {
                CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap().Add_CB_onMeetingStatusChanged(onMeetingStatusChanged);
                CZoomSDKeDotNetWrap.Instance.GetAuthServiceWrap().Add_CB_onAuthenticationReturn(onAuthenticationReturn);
                // A missing key casts to null, which is passed to SDKAuth unchanged.
                authParam.appKey = (string)message["clientKey"];
                authParam.appSecret = (string)message["clientSecret"];
                this.authSDK();
            }
        }

        private void Wnd_Closing(object sender, CancelEventArgs e)
        {
            notify.Dispose();
            // Shutdown ends the whole application, closing any windows opened through openWindow
            // as well.
            System.Windows.Application.Current.Shutdown();
        }
    }
}
