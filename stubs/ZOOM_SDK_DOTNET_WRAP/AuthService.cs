// Stand-in for the Zoom meeting SDK's .NET wrapper: the authentication service. SDKAuth succeeds
// when key and secret are non-empty, else it answers with an auth error. See README.
namespace ZOOM_SDK_DOTNET_WRAP
{
    public interface IAuthServiceDotNetWrap
    {
        SDKError SDKAuth(AuthParam authParam);
        void Add_CB_onAuthenticationReturn(onAuthenticationReturn cb);
        void Remove_CB_onAuthenticationReturn(onAuthenticationReturn cb);
    }

    internal class AuthServiceDotNetWrap : IAuthServiceDotNetWrap
    {
        private readonly CZoomSDKeDotNetWrap sdk;
        private onAuthenticationReturn authenticationReturn;

        internal bool Authenticated { get; private set; }

        internal AuthServiceDotNetWrap(CZoomSDKeDotNetWrap sdk) => this.sdk = sdk;

        public void Add_CB_onAuthenticationReturn(onAuthenticationReturn cb) => authenticationReturn += cb;
        public void Remove_CB_onAuthenticationReturn(onAuthenticationReturn cb) => authenticationReturn -= cb;

        public SDKError SDKAuth(AuthParam authParam)
        {
            if (!sdk.Initialized)
                return SDKError.SDKERR_UNINITIALIZE;
            Authenticated = !string.IsNullOrEmpty(authParam.appKey) && !string.IsNullOrEmpty(authParam.appSecret);
            var result = Authenticated ? AuthResult.AUTHRET_SUCCESS : AuthResult.AUTHRET_KEYORSECRETEMPTY;
            CZoomSDKeDotNetWrap.Log($"SDKAuth -> {result}");
            CZoomSDKeDotNetWrap.Raise(() => authenticationReturn?.Invoke(result));
            return SDKError.SDKERR_SUCCESS;
        }
    }
}
