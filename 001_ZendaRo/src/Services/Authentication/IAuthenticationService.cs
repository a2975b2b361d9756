using System.Threading.Tasks;

namespace ZendaRo.Services.Authentication
{
    public interface IAuthenticationService
    {
        /// <summary>
        /// True when a stored refresh token allows signing in without the browser.
        /// </summary>
        bool CanAutologin { get; }

        bool IsAccessTokenValid { get; }

        /// <summary>
        /// Refreshes with the stored refresh token unless forceLogin is set, and signs in
        /// through the browser when that is not possible.
        /// </summary>
        Task<AuthenticationResult> Authenticate(bool forceLogin);

        string GetAccessToken();

        Task Logout();
    }
}
