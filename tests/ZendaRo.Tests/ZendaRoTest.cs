/*
 * Builds the app's services in a Unity container and surrounds them with a loopback HTTP API, a
 * browserless sign-in, and recorders for navigation and dialogs, so tests can drive real services
 * and inspect what they did. The constructor resets the shared Zoom SDK instance and silences
 * standard error. Dispose restores standard error and the ZoomAppKey setting and closes the
 * listener. Get creates the container on first use, so services are only built once a test asks
 * for one. FakeApi writes its own URL into the shared settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Unity;
using Xunit;
using ZendaRo.Models;
using ZendaRo.Services.Authentication;
using ZendaRo.Services.DialogService;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Services.LiveTrainings;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZOOM_SDK_DOTNET_WRAP;

// The tests share the SDK instance, the settings and standard error.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZendaRo.Tests
{
    /// <summary>
    /// ZendaRo's services wired as App wires them, with the SDK stand-in, a loopback API and
    /// doubles for what needs a browser or a window.
    /// </summary>
    public abstract class ZendaRoTest : IDisposable
    {
        /// <summary>
        /// JSON body that SignIn serves on the user-42 profile route; 42 is also the user id in
        /// FakeAuth's token.
        /// </summary>
        protected const string Profile = "{\"userId\":42,\"nickname\":\"Trainer\"}";
        protected const string ZoomName = "42☐Trainer☐";

        /// <summary>
        /// Field initializers run before the constructor, so the listener is already started and
        /// the API URL setting points at it before any service can be resolved.
        /// </summary>
        protected readonly FakeApi Api = new FakeApi();
        protected readonly FakeAuth Auth = new FakeAuth();
        protected readonly RecordingRegions Regions = new RecordingRegions();
        protected readonly RecordingDialogs Dialogs = new RecordingDialogs();
        /// <summary>
        /// Captured before the constructor swaps in a StringWriter, so Dispose can put the real
        /// stream back.
        /// </summary>
        private readonly TextWriter stderr = Console.Error;
        /// <summary>
        /// Saved so a test that rewrites ZoomAppKey does not leak its value into later tests;
        /// Dispose writes it back.
        /// </summary>
        private readonly object zoomAppKey = Settings["ZoomAppKey"];
        /// <summary>
        /// Null until the first Get; xunit builds a new test object per test, so registered
        /// singletons do not outlive a test.
        /// </summary>
        private IContainerExtension container;

        protected ZendaRoTest()
        {
            // Every test shares this one process-wide SDK instance, so CleanUp is called on it
            // before each test.
            CZoomSDKeDotNetWrap.Instance.CleanUp();
            // Output written to standard error goes to a discarded writer; tests that check the
            // SDK's log install their own writer after this.
            Console.SetError(new StringWriter());
        }

        public void Dispose()
        {
            Console.SetError(stderr);
            Settings["ZoomAppKey"] = zoomAppKey;
            Api.Dispose();
        }

        /// <summary>
        /// Reaches the application's generated Settings.Default through reflection, locating the
        /// type by name in the assembly that holds GalsanorApiService. Writes change the one shared
        /// default instance that every service reads.
        /// </summary>
        internal static ApplicationSettingsBase Settings =>
            (ApplicationSettingsBase)typeof(GalsanorApiService).Assembly.GetType("ZendaRo.Properties.Settings").GetProperty("Default").GetValue(null);

        protected T Get<T>()
        {
            // xunit sets its own context on the test's thread (also on one an await resumes on);
            // without one, SDK callbacks and UIThread events come at once.
            SynchronizationContext.SetSynchronizationContext(null);
            // Registrations run once per test object. The doubles go in as instances so tests can
            // read what the services did to them; the services are singletons, so repeated Get
            // calls return the same object.
            if (container == null)
            {
                container = new UnityContainerExtension();
                container.RegisterInstance<IEventAggregator>(new EventAggregator());
                container.RegisterInstance<IRegionManager>(Regions);
                container.RegisterInstance<IAuthenticationService>(Auth);
                container.RegisterInstance<IDialogService>(Dialogs);
                container.RegisterSingleton<IGalsanorApiService, GalsanorApiService>();
                container.RegisterSingleton<IUsersService, UsersService>();
                container.RegisterSingleton<ILiveTrainingsService, LiveTrainingsService>();
                container.RegisterSingleton<IZoomService, ZoomService>();
                container.RegisterSingleton<AppUserMeetingData>();
            }
            return container.Resolve<T>();
        }

        /// <summary>
        /// Subscribes a list to the event and returns it, so each later publication of TEvent is
        /// appended in order. Anything published before this call is not captured.
        /// </summary>
        protected List<T> Record<TEvent, T>() where TEvent : PubSubEvent<T>, new()
        {
            var payloads = new List<T>();
            Get<IEventAggregator>().GetEvent<TEvent>().Subscribe(payloads.Add);
            return payloads;
        }

        /// <summary>
        /// Initializes the SDK with an ignored callback, then joins meeting 123 as host or
        /// participant, failing the test unless the join reports success.
        /// </summary>
        protected IZoomService InMeeting(bool host)
        {
            var zoom = Get<IZoomService>();
            zoom.Init(_ => { });
            Assert.True((host ? zoom.JoinAsHost(123, ZoomName, "host-id", "token", "zak") : zoom.JoinAsParticipant(123, ZoomName, "pw")).IsSuccess);
            return zoom;
        }

        /// <summary>
        /// Registers the profile route before logging in, so the users service's GET for user 42
        /// gets a 200 with Profile; other unregistered calls still get 404.
        /// </summary>
        protected async Task<User> SignIn()
        {
            Api.Routes["GET users/42/basic"] = (200, Profile);
            return await Get<IUsersService>().LoginUser();
        }

        /// <summary>
        /// Passes null for the navigation service, so only code reading the URI or parameters can
        /// use the context; a null parameters argument becomes an empty collection.
        /// </summary>
        protected static NavigationContext Navigation(NavigationParameters parameters = null) =>
            new NavigationContext(null, new Uri("Page", UriKind.Relative), parameters ?? new NavigationParameters());

        /// <summary>Enum sequences compare by name (Mono's enum arrays do not compare with lists).</summary>
        protected static string Seq<T>(IEnumerable<T> items) => string.Join(",", items);

        /// <summary>
        /// Polls every 10 ms; returns true as soon as the condition holds and false once more than
        /// the given time has passed. The condition is checked at least once, even with 0 ms.
        /// </summary>
        protected static bool Until(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }

    /// <summary>The API on a loopback port: answers "METHOD path" from Routes (else 404) and logs each request.</summary>
    public sealed class FakeApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> log = new List<string>();
        public readonly ConcurrentDictionary<string, (int status, string json)> Routes = new ConcurrentDictionary<string, (int, string)>();
        public readonly ConcurrentQueue<string> Authorizations = new ConcurrentQueue<string>();
        /// <summary>Answers wait for it.</summary>
        public Task Gate = Task.CompletedTask;

        public FakeApi()
        {
            // Binding port 0 makes the OS pick a free loopback port; the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The prefix ends in /api/, which Answer strips to build route keys; the stored
            // setting has no trailing slash.
            listener.Prefixes.Add($"http://{IPAddress.Loopback}:{port}/api/");
            listener.Start();
            ZendaRoTest.Settings["GalsanorApiUrl"] = $"http://{IPAddress.Loopback}:{port}/api";
            // Accepting runs in the background so the constructor returns as soon as the listener
            // is up.
            Task.Run(Serve);
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while requests are
        /// still being logged.
        /// </summary>
        public string[] Log { get { lock (log) return log.ToArray(); } }

        public void Note(string entry) { lock (log) log.Add(entry); }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose closes the listener, and the catch ends the
                // loop there.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                // Each request gets its own task, so a held Gate delays answers without stopping
                // new requests from being accepted.
                _ = Task.Run(() => Answer(context));
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            // Method plus the unescaped path after /api/, without the query; for example GET
            // /api/users/42/basic gives "GET users/42/basic".
            var key = context.Request.HttpMethod + " " + Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring("/api/".Length));
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            // Logged on arrival, before the Gate wait, so tests can see a request still waiting
            // for its answer; a non-empty body is appended after a space.
            Note(body == "" ? key : key + " " + body);
            // The Authorization header in arrival order, or null when a request sends none.
            Authorizations.Enqueue(context.Request.Headers["Authorization"]);
            // Tests set Gate to an unfinished task to hold answers and complete it to release
            // them; each request reads the field when it reaches this point.
            await Gate;
            // The lookup runs after the gate, so a route registered while a request is held is
            // still used for it.
            var (status, json) = Routes.TryGetValue(key, out var route) ? route : (404, "");
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose() => listener.Close();
    }

    /// <summary>Signs in without a browser; the token names user 42 in a namespaced claim.</summary>
    public sealed class FakeAuth : IAuthenticationService
    {
        /// <summary>
        /// An unsigned token carrying only the user-id claim, built once and shared by all tests.
        /// </summary>
        public static readonly string Token = new JwtSecurityTokenHandler().WriteToken(
            new JwtSecurityToken(claims: new[] { new Claim("https://claims.example/uptivoapi_user_id", "42") }));

        public bool CanAutologin { get; set; } = true;
        public bool IsAccessTokenValid { get; private set; }
        /// <summary>
        /// The token is only returned between Authenticate and Logout; otherwise null, as for a
        /// signed-out user.
        /// </summary>
        public string GetAccessToken() => IsAccessTokenValid ? Token : null;

        public Task<AuthenticationResult> Authenticate(bool forceLogin)
        {
            IsAccessTokenValid = true;
            return Task.FromResult(AuthenticationResult.SuccessResult);
        }

        public Task Logout()
        {
            IsAccessTokenValid = false;
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Records "region source" for each navigation instead of navigating; parameters are dropped,
    /// and reading Regions throws.
    /// </summary>
    public sealed class RecordingRegions : IRegionManager
    {
        public readonly ConcurrentQueue<string> Navigations = new ConcurrentQueue<string>();
        public IRegionCollection Regions => throw new NotSupportedException();
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType) => this;
        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, null);
        public void RequestNavigate(string regionName, string source, NavigationParameters parameters) => Navigations.Enqueue($"{regionName} {source}");
    }

    public sealed class RecordingDialogs : IDialogService
    {
        /// <summary>
        /// Every dialog content passed in, in call order; each dialog completes at once with a null
        /// result.
        /// </summary>
        public readonly List<object> Shown = new List<object>();
        public Task<object> ShowDialog(object content)
        {
            Shown.Add(content);
            return Task.FromResult<object>(null);
        }
        public bool CloseDialog() => false;
    }
}
