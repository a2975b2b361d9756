/*
 * Checks LoginViewModel and the users service against the fake auth service and the fake API. A
 * login fetches the profile for the token's user id 42, sends the bearer token, and navigates to
 * the training list. Auto-login runs only when it is requested and the auth service allows it. A
 * failed profile request leaves no current user.
 */
using System.Linq;
using System.Threading.Tasks;
using Prism.Regions;
using Xunit;
using ZendaRo.Services.Users;
using ZendaRo.ViewModels.Pages;

namespace ZendaRo.Tests
{
    public class LoginTests : ZendaRoTest
    {
        [Fact]
        public void LoginCommand_SignsInTheTokensUserAndOpensTheTrainingList()
        {
            // The profile route answers for user 42, the id the fake auth token stands for.
            Api.Routes["GET users/42/basic"] = (200, Profile);
            var login = Get<LoginViewModel>();
            login.OnNavigatedTo(Navigation());

            login.LoginCommand.Execute();

            // Login runs asynchronously, so Until polls until a navigation is recorded.
            Assert.True(Until(() => Regions.Navigations.Any()));
            Assert.Equal(new[] { "MainWindowRegion TrainingListView" }, Regions.Navigations);
            Assert.Equal("42 Trainer", Get<IUsersService>().CurrentUser.ToString());
            Assert.Equal(new[] { "GET users/42/basic" }, Api.Log);
            // The API call must carry the fake auth token as a Bearer authorization header.
            Assert.Equal("Bearer " + FakeAuth.Token, Api.Authorizations.Single());
        }

        [Theory]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        [InlineData(null, true, false)]
        public void AutoLogin_OnlyWhenAskedForAndAllowed(bool? asked, bool allowed, bool signsIn)
        {
            Api.Routes["GET users/42/basic"] = (200, Profile);
            Auth.CanAutologin = allowed;
            var parameters = new NavigationParameters();
            if (asked.HasValue)
                parameters.Add(LoginViewModel.AutoLoginNavigationPropertyName, asked.Value);

            Get<LoginViewModel>().OnNavigatedTo(Navigation(parameters));

            // When no sign-in is expected, the wait is cut to 500 ms, because only a timeout can
            // show that nothing happened.
            Assert.Equal(signsIn, Until(() => Regions.Navigations.Any(), signsIn ? 5000 : 500));
        }

        [Fact]
        public async Task FailedProfileRequest_LeavesNoUser()
        {
            var users = Get<IUsersService>();
            Api.Routes["GET users/42/basic"] = (500, "");

            // A 500 answer gives a null user and sets no current user.
            Assert.Null(await users.LoginUser());

            Assert.Null(users.CurrentUser);
            Assert.Equal(new[] { "GET users/42/basic" }, Api.Log);
        }
    }
}
