using Prism.Ioc;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Droid.Services;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Xamarin.Essentials.Interfaces;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class SettingsAndSignInTests
    {
        [Fact]
        public void ALoginLinkSetsTheServerOnlyWhenItIsAnHttpLinkAnotherServersProviderIsFoundAgainAndNothingChangesWhileAUserIsSignedIn()
        {
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));
            Screen.LetStartSettle();
            var startUpUri = app.Container.Resolve<IStartUpUri>();
            var config = app.Container.Resolve<IAppConfigRepository>();

            startUpUri.SetUri(new Uri("https://backend.example/login?username=anna"));
            Assert.Equal(("https://backend.example/", "anna"), (config.Get().ProxyUrl, config.Get().UserName));

            (config.Get().GapUrl, config.Get().IdentityProviderType) = ("https://gap.example/", IdentityProviderType.GAP);
            startUpUri.SetUri(new Uri("veldatix.torvalix://login?username=bob"));
            Assert.Equal(("https://backend.example/", "bob", IdentityProviderType.GAP), (config.Get().ProxyUrl, config.Get().UserName, config.Get().IdentityProviderType));

            startUpUri.SetUri(new Uri("https://other.example/login"));
            Assert.Equal(("https://other.example/", null, IdentityProviderType.None), (config.Get().ProxyUrl, config.Get().GapUrl, config.Get().IdentityProviderType));

            config.Get().AccessToken = "token";
            startUpUri.SetUri(new Uri("https://third.example/login?username=carl"));
            Assert.Equal(("https://other.example/", "bob"), (config.Get().ProxyUrl, config.Get().UserName));
            Assert.True(app.Container.Resolve<IStartupIssues>().HasIssue(StartupIssue.CannotChangeProxy));
        }

        [Fact]
        public async Task LeavingTheSettingsFindsTheIdentityServerWhereTheUserSignsInAndTheTokenIsRefreshedNearItsExpiry()
        {
            var (backend, url) = SignedInApp.StartBackend();
            await using var _ = backend;
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));
            var config = app.Container.Resolve<IAppConfigRepository>();

            var settings = Screen.Shows<TorvalixAppSettingsPageViewModel>(app);
            Screen.LetStartSettle();
            settings.ProxyUrl = url;
            var menu = (MainPageViewModel)app.MainPage.BindingContext;
            menu.MenuItems.First().Command.Execute(menu.MenuItems.First().CommandParameter);
            Screen.WaitUntil(() => config.Get().IdentityProviderType == IdentityProviderType.IdentityServer4, "the identity server found");

            menu.NavigateToLoginCommand.Execute();
            var login = Screen.Shows<LoginPageViewModel>(app);
            login.Username = "anna";
            login.Password = "anna-example";
            login.LogInCommandIs4.Execute();
            Screen.WaitUntil(() => config.Get().AccessToken != null, "anna signed in");
            Assert.False(app.Container.Resolve<IStartupIssues>().HasIssue(StartupIssue.MustLogin));
            Assert.Equal(AuthenticationStatus.Authenticated, app.Container.Resolve<IPreferences>().GetAuthenticationStatus());

            config.Get().TokenExp = DateTime.Now.AddMinutes(10);
            Assert.Equal(LoginCheckStatus.Valid, await app.Container.Resolve<IAuthorizationService>().TryRefreshBecauseExpiryIsNear());
            Assert.True(config.Get().TokenExp > DateTime.Now.AddMinutes(30));
        }
    }
}
