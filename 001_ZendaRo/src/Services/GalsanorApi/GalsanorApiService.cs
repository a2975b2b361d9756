/*
 * Calls the REST API on behalf of the signed-in user. Each request method except GetGalsanorUserId
 * builds a RestRequest and passes it to one of two ExecuteRequest helpers. Each helper first runs
 * CheckAndRenewAuthenticator, which makes sure a valid access token is installed as the client's
 * JWT authenticator; only then does it send the request and wrap the response in a
 * GalsanorApiResult. A semaphore lets only one call at a time check or renew the token. The user
 * id is read from a claim in the access token rather than fetched by a request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using NLog;

using RestSharp;
using RestSharp.Authenticators;

using ZendaRo.Services.Authentication;

using ZendaRo.Services.GalsanorApi.DTOs;

using ZendaRo.Util;

namespace ZendaRo.Services.GalsanorApi
{
    public sealed class GalsanorApiService : IGalsanorApiService
    {
        /// <summary>
        /// Matched with EndsWith against claim types, so a namespaced claim type ending in this
        /// value also matches.
        /// </summary>
        public const string GalsanorApiUserIdClaimType = "uptivoapi_user_id";
        public const string GalsanorApiUrl = "https://api.fitlive.example/api";

        private readonly IAuthenticationService authService;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Admits one caller at a time to CheckAndRenewAuthenticator, so concurrent requests cannot
        /// re-authenticate or replace the authenticator in parallel.
        /// </summary>
        private readonly SemaphoreSlim tokenRefreshSemaphore = new SemaphoreSlim(1, 1);
        private readonly RestClient galsanorClient = new RestClient(Properties.Settings.Default.GalsanorApiUrl);

        public GalsanorApiService(IAuthenticationService auth)
        {
            authService = auth;

            // Every request sent through this client carries the running app version in its user
            // agent.
            galsanorClient.UserAgent = $"LIVE-Win/{AppUtil.GetRunningVersion()}";
        }

        public async Task<int?> GetGalsanorUserId()
        {
            // Runs the token check first, so the token read below is the current one. If the check
            // fails, the method returns null.
            var checkTokenResult = await CheckAndRenewAuthenticator();
            if (checkTokenResult.IsSuccess)
            {
                var token = new JwtSecurityTokenHandler().ReadJwtToken(authService.GetAccessToken());

                // Takes the first claim whose type ends with the user-id claim type and parses its
                // value as an integer id.
                return int.Parse(
                    token.Claims
                        .FirstOrDefault(c => c.Type.EndsWith(GalsanorApiUserIdClaimType))
                        .Value);
            }

            return null;
        }

        public async Task<GalsanorApiResult<UserAvatarDTO>> GetGalsanorUserAvatar(int userId)
        {
            var request = new RestRequest(Method.GET) { Resource = $"users/{userId}/avatar" };

            return await ExecuteRequest<UserAvatarDTO>(request);
        }

        public async Task<GalsanorApiResult<UserDTO>> GetGalsanorUser(int userId)
        {
            var request = new RestRequest(Method.GET) { Resource = $"users/{userId}/basic" };

            return await ExecuteRequest<UserDTO>(request);
        }

        public async Task<GalsanorApiResult<IEnumerable<LiveDataDTO>>> GetUserLiveTrainings(int userId)
        {
            var request = new RestRequest(Method.GET) { Resource = $"users/{userId}/live" };

            return await ExecuteRequest<IEnumerable<LiveDataDTO>>(request);
        }

        public async Task<GalsanorApiResult<IEnumerable<ActivityDataDTO>>> GetUserActivities(int userId)
        {
            var request = new RestRequest(Method.GET) { Resource = $"users/{userId}/classes" };
            // The window runs from two hours before to 24 hours after the current UTC time and is
            // sent as round-trip ISO 8601 strings. For example, at 10:00Z it asks for 08:00Z to
            // 10:00Z the next day.
            request.AddParameter("from", DateTime.UtcNow.AddHours(-2).ToString("O"));
            request.AddParameter("to", DateTime.UtcNow.AddHours(24).ToString("O"));
            // On a GET, AddParameter sends these flags as query-string values.
            request.AddParameter("withLive", true);
            request.AddParameter("withDesc", true);

            return await ExecuteRequest<IEnumerable<ActivityDataDTO>>(request);
        }

        public async Task<GalsanorApiResult<LiveJoinDataDTO>> GetLiveJoinData(String liveId)
        {
            var request = new RestRequest(Method.GET) { Resource = "live/trainings/" + liveId + "/joindata" };

            return await ExecuteRequest<LiveJoinDataDTO>(request);
        }

        public async Task<GalsanorApiResult> SetLiveTrainingStatus(string liveId, LiveTrainingState state)
        {
            var request = new RestRequest(Method.POST) { Resource = "live/trainings/" + liveId + "/Status" };
            // The state is serialized as the JSON body of the POST.
            request.AddJsonBody(state);

            return await ExecuteRequest(request);
        }

        public async Task<GalsanorApiResult<LiveJoinDataDTO>> StartRecurrentLiveTraining(int recurrentLiveTrainingId)
        {
            var request = new RestRequest(Method.POST) { Resource = $"live/recurrent/{recurrentLiveTrainingId}:startLive"};

            return await ExecuteRequest<LiveJoinDataDTO>(request);
        }

        public async Task<GalsanorApiResult<LiveJoinDataDTO>> StartClassLiveTraining(int classId)
        {
            var request = new RestRequest(Method.POST) { Resource = $"live/classes/{classId}:startLive"};

            return await ExecuteRequest<LiveJoinDataDTO>(request);
        }

        public async Task<GalsanorApiResult> TerminateLiveTraining(string liveId)
        {
            var request = new RestRequest(Method.DELETE) { Resource = "live/trainings/" + liveId };

            return await ExecuteRequest(request);
        }

        public async Task<GalsanorApiResult> UpdatePresence(string liveId)
        {
            var request = new RestRequest(Method.POST) { Resource = "live/trainings/" + liveId + "/presence"};

            return await ExecuteRequest<LiveJoinDataDTO>(request);
        }

        /// <summary>
        /// Stops at a failed token check and returns that error with null Data. Otherwise it
        /// executes the request, deserializes the body into T, replaces the result with one built
        /// from the response status and Data, and logs method, resource and result at debug level.
        /// </summary>
        private async Task<GalsanorApiResult<T>> ExecuteRequest<T>(RestRequest request) where T: class
        {
            // Wrapping the check result keeps its error text, so callers see an auth failure as a
            // non-success result of the same type.
            var checkTokenResult = new GalsanorApiResult<T>(await CheckAndRenewAuthenticator());
            if (checkTokenResult.IsSuccess)
            {
                var res = await galsanorClient.ExecuteAsync<T>(request);

                checkTokenResult = new GalsanorApiResult<T>(res);

                logger.Debug("API request: {httpMethod} {resource}, result {res}", request.Method, request.Resource, checkTokenResult);
            }

            return checkTokenResult;


        }

        /// <summary>
        /// Follows the same flow as the generic helper, for requests whose response body is not
        /// read.
        /// </summary>
        private async Task<GalsanorApiResult> ExecuteRequest(RestRequest request)
        {
            var checkTokenResult = new GalsanorApiResult(await CheckAndRenewAuthenticator());
            if (checkTokenResult.IsSuccess)
            {
                var res = await galsanorClient.ExecuteAsync(request);

                checkTokenResult = new GalsanorApiResult(res);

                logger.Debug("API request: {httpMethod} {resource}, result {res}", request.Method, request.Resource, checkTokenResult);
            }

            return checkTokenResult;
        }

        /// <summary>
        /// Re-authenticates only when the current token is not valid, then installs a JWT
        /// authenticator if none is set. It returns OK on success. If authentication reports an
        /// error, that error is wrapped with status InternalServerError. If authentication succeeds
        /// but the token is still not valid, it returns Unauthorized.
        /// </summary>
        private async Task<GalsanorApiResult> CheckAndRenewAuthenticator()
        {
            await tokenRefreshSemaphore.WaitAsync();

            try
            {
                if (!authService.IsAccessTokenValid)
                {
                    // Dropped before re-authenticating so that the block below installs the new
                    // token instead of keeping the old authenticator.
                    galsanorClient.Authenticator = null;

                    var authResult = await authService.Authenticate(false);
                    if (authResult.IsError || !authService.IsAccessTokenValid)
                    {
                        return authResult.IsError ? new GalsanorApiResult(authResult) : new GalsanorApiResult(System.Net.HttpStatusCode.Unauthorized);
                    }
                }

                // Runs on every call, so the client gets an authenticator on first use and after
                // each re-login. With a valid token and an existing authenticator, nothing
                // changes.
                if (galsanorClient.Authenticator == null)
                {
                    galsanorClient.Authenticator = new JwtAuthenticator(authService.GetAccessToken());
                }

                return GalsanorApiResult.SuccessResult;
            }
            finally
            {
                // Released in finally so that an exception from Authenticate does not leave later
                // requests waiting on the semaphore.
                tokenRefreshSemaphore.Release();
            }
        }
    }
}
