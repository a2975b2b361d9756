/*
 * Runs OpenID Connect sign-in with OidcClient, through a nested browser that opens the system
 * browser and catches the redirect on a loopback HTTP listener. Unless a login is forced,
 * Authenticate first tries the stored refresh token, and it falls back to an interactive login
 * when refreshing fails or cannot be tried. Every success goes through StoreTokens, which keeps
 * the access token and its expiry in fields and saves any new refresh token to the user settings.
 * Logout clears both fields and the stored refresh token.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

using NLog;

using ZendaRo.Properties;

namespace ZendaRo.Services.Authentication
{
    /// <summary>
    /// Signs in with OpenID Connect through the system browser and a loopback redirect. The access
    /// token is kept in memory; the refresh token is stored in the settings, which allows
    /// auto-login on the next start.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// A token this close to its expiry counts as expired, so a request does not carry a token
        /// that runs out on the way.
        /// </summary>
        private static readonly TimeSpan ExpirationMargin = TimeSpan.FromMinutes(1);

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly Settings settings = Settings.Default;

        /// <summary>
        /// Kept in memory only, and replaced on each successful refresh or login.
        /// </summary>
        private string accessToken;
        private DateTimeOffset accessTokenExpiration;

        public bool CanAutologin => !string.IsNullOrEmpty(settings.RefreshToken);

        /// <summary>
        /// A token expiring in 90 seconds still counts as valid, because the margin leaves 30
        /// seconds; one expiring in 40 seconds already counts as invalid.
        /// </summary>
        public bool IsAccessTokenValid =>
            accessToken != null && accessTokenExpiration - ExpirationMargin > DateTimeOffset.Now;

        public string GetAccessToken() => accessToken;

        public async Task<AuthenticationResult> Authenticate(bool forceLogin)
        {
            // A new client and browser are built on every call, so each attempt probes a fresh
            // loopback port and uses it as the redirect URI.
            var browser = new LoopbackBrowser();
            var client = new OidcClient(new OidcClientOptions
            {
                Authority = settings.AuthAuthority,
                ClientId = settings.AuthClientId,
                Scope = settings.AuthScope,
                RedirectUri = browser.RedirectUri,
                Browser = browser,
            });

            if (!forceLogin && CanAutologin)
            {
                var refreshResult = await client.RefreshTokenAsync(settings.RefreshToken);
                if (!refreshResult.IsError)
                {
                    StoreTokens(refreshResult.AccessToken, refreshResult.AccessTokenExpiration, refreshResult.RefreshToken);
                    logger.Info("Access token refreshed");
                    return new AuthenticationResult(refreshResult);
                }
                // A failed refresh is only logged, and control falls through to the browser login
                // instead of returning the error.
                logger.Warn("Token refresh failed: {error}", refreshResult.Error);
            }

            var loginResult = await client.LoginAsync(new LoginRequest());
            // On error no tokens are stored, so the in-memory token keeps its earlier value; the
            // result is returned either way.
            if (loginResult.IsError)
            {
                logger.Error("Login failed: {error}", loginResult.Error);
            }
            else
            {
                StoreTokens(loginResult.AccessToken, loginResult.AccessTokenExpiration, loginResult.RefreshToken);
                logger.Info("Logged in");
            }
            return new AuthenticationResult(loginResult);
        }

        public Task Logout()
        {
            accessToken = null;
            // A null token with a MinValue expiry makes IsAccessTokenValid false at once.
            accessTokenExpiration = DateTimeOffset.MinValue;
            settings.RefreshToken = string.Empty;
            // Saving the empty refresh token makes CanAutologin false on later starts as well.
            settings.Save();
            return Task.CompletedTask;
        }

        private void StoreTokens(string newAccessToken, DateTimeOffset expiration, string refreshToken)
        {
            accessToken = newAccessToken;
            accessTokenExpiration = expiration;
            // A refresh answer may leave out the refresh token, and the stored one stays valid then.
            if (!string.IsNullOrEmpty(refreshToken))
            {
                settings.RefreshToken = refreshToken;
                settings.Save();
            }
        }

        /// <summary>
        /// Opens the sign-in page in the system browser and waits for the redirect on a free
        /// loopback port.
        /// </summary>
        private class LoopbackBrowser : IBrowser
        {
            public LoopbackBrowser()
            {
                // Port 0 lets the operating system choose a free port; the probe stops at once so
                // that HttpListener can take the port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                RedirectUri = $"http://{IPAddress.Loopback}:{port}/";
            }

            public string RedirectUri { get; }

            public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
            {
                using (var listener = new HttpListener())
                {
                    listener.Prefixes.Add(RedirectUri);
                    // The listener starts before the browser opens, so the redirect cannot arrive
                    // before anything is listening.
                    listener.Start();

                    Process.Start(new ProcessStartInfo(options.StartUrl) { UseShellExecute = true });

                    var contextTask = listener.GetContextAsync();
                    // Whichever task finishes first wins; a cancelled token ends the delay task,
                    // which also differs from contextTask and so is reported as a timeout.
                    var finished = await Task.WhenAny(contextTask, Task.Delay(options.Timeout, cancellationToken));
                    if (finished != contextTask)
                    {
                        return new BrowserResult { ResultType = BrowserResultType.Timeout, Error = "No answer from the sign-in page" };
                    }

                    var context = await contextTask;
                    // Only the "error" query parameter picks the page text; the full redirect URL
                    // goes back to OidcClient in Response, which reads the authorization answer
                    // from it.
                    var page = Encoding.UTF8.GetBytes(context.Request.QueryString["error"] == null
                        ? "<html><body>Signed in. You can close this window.</body></html>"
                        : "<html><body>Sign-in failed. You can close this window.</body></html>");
                    context.Response.ContentType = "text/html; charset=utf-8";
                    // The length comes from the UTF-8 byte count, not the string length, since one
                    // character can take several bytes.
                    context.Response.ContentLength64 = page.Length;
                    await context.Response.OutputStream.WriteAsync(page, 0, page.Length);
                    context.Response.Close();

                    return new BrowserResult { ResultType = BrowserResultType.Success, Response = context.Request.Url.ToString() };
                }
            }
        }
    }
}
