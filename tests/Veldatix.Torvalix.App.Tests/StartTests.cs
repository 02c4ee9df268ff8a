/*
 * Runs the app's start and sleep lifecycle on a new temporary data folder. The first test starts
 * the app on an empty folder, expects the settings page, the SQLite file under Documents and a
 * completed data upgrade, then stores a proxy URL and a resource number. A second App on the same
 * folder is then expected to open on the projects page. The second test looks inside the settings
 * page, which is a tabbed page, and checks which view model each of two tabs is bound to.
 */
using Prism.Ioc;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.Droid.Services;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.Views;
using Xamarin.Forms;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class StartTests
    {
        [Fact]
        public void AFirstStartMakesTheStorageAndAsksForTheServerAndOnceSignedInItShowsTheProjects()
        {
            var appData = Directory.CreateTempSubdirectory().FullName;

            var app = new App(new PlatformInitializer(appData));
            app.SendStart();

            Screen.Shows<TorvalixAppSettingsPageViewModel>(app);
            // The storage file and upgrade checks are made only after this call.
            Screen.LetStartSettle();
            Assert.True(File.Exists(Path.Combine(appData, "Documents", "Torvalix.SQLite.db3")));
            Assert.True(app.Container.Resolve<IAppModelVersionUpdater>().IsDataUpgradeCompleted(app.Container.Resolve<IAppModel>()));
            var appConfigRepository = app.Container.Resolve<IAppConfigRepository>();
            appConfigRepository.Get().ProxyUrl = "http://127.0.0.1:5077/";
            appConfigRepository.Get().ResourceNo = "R0001";
            // The restarted app below reads the same folder, so these values are flushed before
            // the first app goes to sleep.
            appConfigRepository.Flush();
            app.SendSleep();

            // This is a new App instance on the same data folder, so it can only see what the
            // first instance stored there.
            var restarted = new App(new PlatformInitializer(appData));
            restarted.SendStart();

            Screen.Shows<ProjectsPageViewModel>(restarted);
            restarted.SendSleep();
        }

        [Fact]
        public void TheSettingsShowTheMessageQueueWithTheViewModelItsPageAsksForAndTheProcessingErrorsWithTheOneTheyAreBoundTo()
        {
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));

            var settings = Screen.Shows<TorvalixAppSettingsPageViewModel>(app);

            // The cast throws if the top page is not a tabbed page.
            var tabs = ((TabbedPage)Screen.Top(app)).Children;
            // Single throws unless exactly one tab is a MessageQueuePage.
            Assert.IsType<MessageQueuePageViewModel>(tabs.OfType<MessageQueuePage>().Single().BindingContext);
            // Assert.Same checks that this is the very instance the settings view model exposes,
            // not just an equal one.
            Assert.Same(settings.ProcessingErrorsTabViewModel, tabs.OfType<ProcessingErrorsTab>().Single().BindingContext);
        }
    }
}
