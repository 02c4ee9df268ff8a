/*
 * Runs the whole app as a user does and checks what ends up in its configuration, repositories,
 * message queues and a local backend. Each test builds App with a PlatformInitializer over a fresh
 * temporary folder, or signs in through SignedInApp. It then executes the commands of the view
 * models that Screen finds on the page on top, and waits with Screen.WaitUntil because navigation,
 * sign-in and replication finish later than the commands return. Dialogs are answered ahead of
 * time by queuing strings in the static Page.DialogAnswers, so an empty queue means each queued
 * answer has been taken.
 */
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
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class SettingsAndSignInTests
    {
        /// <summary>
        /// An https login link sets the proxy to the link's server root and the user name from its
        /// query. A link in the app's own scheme changes only the user name and keeps the server
        /// and its GAP provider. A link to another server clears the GAP URL and resets the
        /// provider to None. Once an access token is present, a link changes nothing and records
        /// CannotChangeProxy as a startup issue.
        /// </summary>
        [Fact]
        public void ALoginLinkSetsTheServerOnlyWhenItIsAnHttpLinkAnotherServersProviderIsFoundAgainAndNothingChangesWhileAUserIsSignedIn()
        {
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));
            // Waits out the startup login check before any link is handled, since that check also
            // records startup issues.
            Screen.LetStartSettle();
            var startUpUri = app.Container.Resolve<IStartUpUri>();
            var config = app.Container.Resolve<IAppConfigRepository>();

            startUpUri.SetUri(new Uri("https://backend.example/login?username=anna"));
            Assert.Equal(("https://backend.example/", "anna"), (config.Get().ProxyUrl, config.Get().UserName));

            (config.Get().GapUrl, config.Get().IdentityProviderType) = ("https://gap.example/", IdentityProviderType.GAP);
            // The GAP URL and provider were set by hand just above, so this step shows that a link
            // in the app's own scheme leaves them and the server alone.
            startUpUri.SetUri(new Uri("veldatix.torvalix://login?username=bob"));
            Assert.Equal(("https://backend.example/", "bob", IdentityProviderType.GAP), (config.Get().ProxyUrl, config.Get().UserName, config.Get().IdentityProviderType));

            startUpUri.SetUri(new Uri("https://other.example/login"));
            Assert.Equal(("https://other.example/", null, IdentityProviderType.None), (config.Get().ProxyUrl, config.Get().GapUrl, config.Get().IdentityProviderType));

            // A present access token counts as a signed-in user, which blocks the server change
            // below.
            config.Get().AccessToken = "token";
            startUpUri.SetUri(new Uri("https://third.example/login?username=carl"));
            Assert.Equal(("https://other.example/", "bob"), (config.Get().ProxyUrl, config.Get().UserName));
            Assert.True(app.Container.Resolve<IStartupIssues>().HasIssue(StartupIssue.CannotChangeProxy));
        }

        /// <summary>
        /// Pointing the settings at a local backend and leaving them through the first menu item
        /// makes the app find an IdentityServer4 provider there. Signing in then stores a token,
        /// clears MustLogin and marks the preferences Authenticated. An expiry ten minutes away is
        /// near enough that TryRefreshBecauseExpiryIsNear fetches a new token, which shows as an
        /// expiry more than thirty minutes out.
        /// </summary>
        [Fact]
        public async Task LeavingTheSettingsFindsTheIdentityServerWhereTheUserSignsInAndTheTokenIsRefreshedNearItsExpiry()
        {
            var (backend, url) = SignedInApp.StartBackend();
            // The backend is disposed when the test ends, whether it passes or fails.
            await using var _ = backend;
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));
            var config = app.Container.Resolve<IAppConfigRepository>();

            var settings = Screen.Shows<TorvalixAppSettingsPageViewModel>(app);
            Screen.LetStartSettle();
            settings.ProxyUrl = url;
            var menu = (MainPageViewModel)app.MainPage.BindingContext;
            menu.MenuItems.First().Command.Execute(menu.MenuItems.First().CommandParameter);
            // Finding the provider finishes after the menu command returns, so the test waits for
            // the provider type instead of reading it at once.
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

        /// <summary>
        /// Sends the database to support, exports it to a zip and imports that zip back. It then
        /// repeats the send on a restarted app after the backend is gone. The import restores
        /// project P1002, deleted after the export, once the app is started again over the same
        /// folder. The failed send closes its progress page and shows a message that is answered
        /// with OK.
        /// </summary>
        [Fact]
        public async Task TheDatabaseIsSentToSupportExportedToAFileAndImportedFromIt()
        {
            var signedIn = new SignedInApp();
            await signedIn.InitializeAsync();
            try
            {
                var appData = Xamarin.Essentials.FileSystem.AppDataDirectory;
                var menu = (MainPageViewModel)signedIn.App.MainPage.BindingContext;
                menu.MenuItems.ElementAt(1).Command.Execute(menu.MenuItems.ElementAt(1).CommandParameter);
                var settings = Screen.Shows<TorvalixAppSettingsPageViewModel>(signedIn.App);

                var backups = Path.Combine(appData, "Documents", "Backup");
                // One answer is queued for the dialog after sending. Once it is taken and the
                // backup folder is empty again, the archive that was sent has been deleted.
                Page.DialogAnswers.Enqueue("OK");
                settings.SendDbToServerCommand.Execute();
                Screen.WaitUntil(() => Page.DialogAnswers.IsEmpty && !Directory.EnumerateFiles(backups).Any(), "the database sent and its archive removed once the backend took it");

                // Export takes two answers, Yes and then OK. Afterwards exactly one archive
                // carrying the user name anna must remain in the folder.
                Page.DialogAnswers.Enqueue("Yes");
                Page.DialogAnswers.Enqueue("OK");
                settings.ExportDatabaseCommand.Execute();
                Screen.WaitUntil(() => Page.DialogAnswers.IsEmpty, "the database exported");
                var export = Assert.Single(Directory.GetFiles(backups, "DbBackup.SQLite.*.anna.zip"));

                var projects = signedIn.Resolve<IProjectRepository>();
                projects.Delete(projects.FindAll().Single(x => x.No == "P1002"));
                // The file picker is set to return the exported archive before the import command
                // asks for a file.
                Xamarin.Essentials.FilePicker.FileToPick = export;
                Page.DialogAnswers.Enqueue("Yes");
                settings.ImportDatabaseCommand.Execute();
                // The import ends by asking the app to close, so the restored data is checked only
                // on a new App over the same folder.
                Screen.WaitUntil(() => ((CloseApplicationService)signedIn.Resolve<ICloseApplicationService>()).IsRequested, "the app closed after the import");

                var restarted = new App(new PlatformInitializer(appData));
                Assert.Contains("P1002", restarted.Container.Resolve<IProjectRepository>().FindAll().Select(x => x.No));

                // The backend is stopped here so that the second send below cannot reach it.
                await signedIn.Backend.DisposeAsync();
                var restartedMenu = (MainPageViewModel)restarted.MainPage.BindingContext;
                restartedMenu.MenuItems.ElementAt(1).Command.Execute(restartedMenu.MenuItems.ElementAt(1).CommandParameter);
                var restartedSettings = Screen.Shows<TorvalixAppSettingsPageViewModel>(restarted);
                // Archives are named to the second, and the export's archive is still in the
                // folder. Waiting until no archive carries the current second's name keeps the
                // send from producing an archive with the same name as the export.
                Screen.WaitUntil(() => !File.Exists(Path.Combine(backups, $"DbBackup.SQLite.{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.anna.zip")), "a second after the export, whose archive is named as the one sent");
                Page.DialogAnswers.Enqueue("OK");
                restartedSettings.SendDbToServerCommand.Execute();
                // The send has failed and been reported once its answer is taken and the settings
                // page is back on top, with no progress page left over it.
                Screen.WaitUntil(() => Page.DialogAnswers.IsEmpty && Screen.Top(restarted).BindingContext == restartedSettings, "the progress closed and why told while the backend is unreachable");
            }
            finally
            {
                // Disposes the signed-in app even when an assertion above fails.
                await signedIn.DisposeAsync();
            }
        }

        /// <summary>
        /// A project post made while the backend is down stays in the high-priority queue, with its
        /// error recorded in the progress reporter. A backend started on the same port then
        /// receives the post on the next flush, and the comment added offline shows up in the
        /// project that backend returns.
        /// </summary>
        [Fact]
        public async Task AProjectPostWaitsInTheQueueWithItsErrorWhileTheBackendIsUnreachableAndGoesOutOnceItAnswers()
        {
            var signedIn = new SignedInApp();
            await signedIn.InitializeAsync();
            // The port is kept because the app still points at the old URL, so the replacement
            // backend must listen on the same port for the queued message to reach it.
            var port = new Uri(signedIn.Url).Port;
            await signedIn.Backend.DisposeAsync();
            var queue = signedIn.Resolve<IHighPrioMessageQueue>();
            signedIn.Resolve<IPlotCommentRepository>().Insert(new PlotComment { PlotId = signedIn.Plot.SystemId, Comment = "Paint the fence", CreationDate = DateTime.Now },
                InsertOptions.CreateOffline);
            // The plot comment is saved first so that the project post can carry it, and the last
            // assertion looks for its text on the backend.
            signedIn.Resolve<IAppMainReplicator>().PostProject(signedIn.HarbourHouses.SystemId);

            await queue.FlushQueue();
            // Exactly one reported item is a ProjectPost, and it carries the exception from the
            // failed attempt.
            Assert.NotNull(Assert.Single(((Veldatix.Base.App.Replicator.MessageQueue.MessageQueueProgressReporter)signedIn.Resolve<IMessageQueueProgressReporter>()).QueueItems, x => x.QueueItem.Command == "ProjectPost").Exception);
            Assert.Single(signedIn.Resolve<IHighPrioQueueItemRepository>().FindAll());

            // example-data.json from the test output folder seeds the new backend, which is
            // disposed when the test ends.
            await using var backend = Veldatix.Torvalix.Backend.Backend.Start(port, Path.Combine(AppContext.BaseDirectory, "example-data.json"));
            await queue.FlushQueue();
            Assert.Empty(signedIn.Resolve<IHighPrioQueueItemRepository>().FindAll());
            Assert.Contains("Paint the fence", await new HttpClient().GetStringAsync($"{signedIn.Url}api/v1/companies/Q1JPTlVT/projects/UDEwMDE"));
        }

        /// <summary>
        /// One backend serves two signed-in apps that stand for two devices. The first takes a
        /// photo in the documents of P1001, which it has never pulled, and posts the project. The
        /// second pulls P1001 and must then hold the photo among its documents.
        /// </summary>
        [Fact]
        public async Task APhotoOneDeviceTookBeforeItsFirstProjectPullAndSentIsPulledWithTheProjectOnAnother()
        {
            var (backend, url) = SignedInApp.StartBackend();
            await using var _ = backend;
            var taking = await SignedInApp.SignIn(url);
            Screen.OpenTile(taking, "P1001", "ProjectDocumentsPage");
            var documentsPage = Screen.Shows<ProjectDocumentsPageViewModel>(taking);
            // The camera is set to return site.png before the take-photo command runs.
            SignInAndProjectsTests.CameraTakes("site.png");
            documentsPage.TakePhotoCommand.Execute();
            // The wait ends once group 1, where the test expects the new photo, holds one
            // document.
            Screen.WaitUntil(() => documentsPage.GroupedDocumentViewModels[1].Count == 1, "the photo");
            taking.Container.Resolve<IAppMainReplicator>().PostProject(taking.Container.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1001").SystemId);
            // Both queues are flushed, high priority first, so everything the first device sends
            // has reached the backend before the second device pulls.
            await taking.Container.Resolve<IHighPrioMessageQueue>().FlushQueue();
            await taking.Container.Resolve<INormalPrioMessageQueue>().FlushQueue();

            var pulling = await SignedInApp.SignIn(url);
            await pulling.Container.Resolve<IAppMainReplicator>().PullProjectAsync(pulling.Container.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1001"));

            // Document numbers are sorted before the comparison, so the order in which the
            // repository returns rows does not matter. The pulled project must hold exactly these
            // three.
            Assert.Equal(new[] { "BO0001", "BO0002", "D00003" }, pulling.Container.Resolve<ITorvalixDocumentRepository>().FindAll().Select(x => x.DocumentNo).OrderBy(x => x));
        }
    }
}
