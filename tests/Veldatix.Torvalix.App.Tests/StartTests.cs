using Prism.Ioc;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Torvalix.App.Droid.Services;
using Xamarin.Forms;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class StartTests
    {
        /// <summary>The page on top of the details navigation, once the start's navigation has reached it.</summary>
        private static string shownPage(Application app)
        {
            for (var i = 0; i < 40; i++)
            {
                if (app.MainPage is FlyoutPage { Detail: NavigationPage navigation } && navigation.Navigation.NavigationStack.Count > 0)
                {
                    return navigation.Navigation.NavigationStack.Last().GetType().Name;
                }

                Thread.Sleep(250);
            }

            return null;
        }

        [Fact]
        public void AFirstStartMakesTheStorageAndAsksForTheServerAndOnceSignedInItShowsTheProjects()
        {
            var appData = Directory.CreateTempSubdirectory().FullName;

            var app = new App(new PlatformInitializer(appData));
            app.SendStart();

            Assert.Equal("TorvalixAppSettingsPage", shownPage(app));
            Assert.True(File.Exists(Path.Combine(appData, "Documents", "Torvalix.SQLite.db3")));
            Assert.True(app.Container.Resolve<IAppModelVersionUpdater>().IsDataUpgradeCompleted(app.Container.Resolve<IAppModel>()));
            var appConfigRepository = app.Container.Resolve<IAppConfigRepository>();
            appConfigRepository.Get().ProxyUrl = "http://127.0.0.1:5077/";
            appConfigRepository.Get().ResourceNo = "R0001";
            appConfigRepository.Flush();
            app.SendSleep();

            var restarted = new App(new PlatformInitializer(appData));
            restarted.SendStart();

            Assert.Equal("ProjectsPage", shownPage(restarted));
            restarted.SendSleep();
        }
    }
}
