/*
 * Signs the user in by reading the API user id from the access token and loading that user's basic
 * profile into CurrentUser. Sign-out clears CurrentUser and logs out of authentication. A shared
 * semaphore stops login and logout from running at the same time. After login the user id is also
 * set as the AppCenter user id, and logout resets it.
 */
using System.Threading;
using System.Threading.Tasks;

using NLog;

using ZendaRo.Models;
using ZendaRo.Services.Authentication;
using ZendaRo.Services.GalsanorApi;

using Microsoft.AppCenter;

namespace ZendaRo.Services.Users
{
    public class UsersService : IUsersService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly IGalsanorApiService galsanorApiService;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly SemaphoreSlim loginLock = new SemaphoreSlim(1, 1);

        public UsersService(IAuthenticationService authenticationService, IGalsanorApiService galsanorApiService)
        {
            this.authenticationService = authenticationService;
            this.galsanorApiService = galsanorApiService;
        }

        public User CurrentUser { get; private set; }

        public bool CanAutoLoginUser
        {
            get => authenticationService.CanAutologin;
        }

        public async Task<User> LoginUser()
        {
            await loginLock.WaitAsync();

            try
            {
                // A repeated login while a user is set returns that user without calling the API.
                if (CurrentUser != null)
                {
                    logger.Warn("User already set {CurrentUser}", CurrentUser);
                    return CurrentUser;
                }

                var galsanorUserId = await galsanorApiService.GetGalsanorUserId();
                if (!galsanorUserId.HasValue)
                {
                    logger.Error("Can't get current GalsanorUserId");

                    return null;
                }

                var galsanorUserResult = await galsanorApiService.GetGalsanorUser(galsanorUserId.Value);
                // If the profile request fails, CurrentUser stays null and null is returned after
                // the log line below.
                if(galsanorUserResult.IsSuccess)
                {
                    CurrentUser = new User(galsanorUserResult.Data);
                    AppCenter.SetUserId(CurrentUser.GalsanorUserId.ToString());
                }
            }
            finally
            {
                loginLock.Release();
            }

            logger.Info("User logged in: {CurrentUser}", CurrentUser);

            return CurrentUser;
        }

        public async Task LogoutUser()
        {
            await loginLock.WaitAsync();

            try
            {
                // Cleared before the authentication logout so that CurrentUser is null even if
                // Logout throws.
                CurrentUser = null;
                await authenticationService.Logout();
                AppCenter.SetUserId("Unauth");

                logger.Info("User logged out");
            }
            finally
            {
                loginLock.Release();
            }
        }
    }
}
