/*
 * Adapts an OIDC client result to the app's shared Result type by passing its Error text to the
 * base constructor. The static SuccessResult comes from the parameterless constructor.
 */
using IdentityModel.OidcClient;

namespace ZendaRo.Services.Authentication
{
    public class AuthenticationResult: Result
    {
        public static AuthenticationResult SuccessResult = new AuthenticationResult();
        public AuthenticationResult() { }

        public AuthenticationResult(IdentityModel.OidcClient.Result result) : base(result.Error)
        { }

        public override string ToString()
        {
            return $"{nameof(AuthenticationResult)}: {ResultString}";
        }
    }
}
