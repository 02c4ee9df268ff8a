/*
 * End-to-end tests that drive the app through its view models, pages and dependency container
 * against a backend started locally with example data. Each test checks the results in the app's
 * repositories and in JSON read back from the backend over HTTP. One fixture is shared by every
 * test in the class: it starts the backend, signs a fresh app in and pulls the project list and
 * P1001. Data a test creates therefore stays visible to later tests. Local changes reach the
 * backend when a project is posted and both message queues are flushed.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Prism.Ioc;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Droid.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Veldatix.Base.App.Behaviors.CustomEventArgs;
using Veldatix.Base.App.Controls;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.Shared.Model.Enums;
using Xamarin.Forms;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    /// <summary>The app signed in as anna at the backend stand-in, with the projects and the plots of P1001 refreshed.</summary>
    public class SignedInApp : IAsyncLifetime
    {
        /// <summary>
        /// The running backend host; DisposeAsync stops it after all tests of the class have run.
        /// </summary>
        public WebApplication Backend { get; private set; }

        /// <summary>
        /// The single signed-in app instance that every test in the class drives, including its
        /// navigation stack and local repositories.
        /// </summary>
        public App App { get; private set; }

        /// <summary>
        /// Base address of the backend, ending in a slash, so request paths such as "api/v1/..."
        /// are appended to it directly.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Project P1001 as found after the project list was pulled; null if that list did not
        /// contain it.
        /// </summary>
        public Project HarbourHouses { get; private set; }

        /// <summary>
        /// Plot "1" of P1001, read after that project was pulled; stays null when P1001 is missing.
        /// </summary>
        public Plot Plot { get; private set; }

        /// <summary>
        /// Resolves through the app's Prism container, giving tests the repositories and services
        /// registered in the running app.
        /// </summary>
        public T Resolve<T>() => App.Container.Resolve<T>();

        /// <summary>The backend stand-in with the example data, on a free loopback port.</summary>
        public static (WebApplication Backend, string Url) StartBackend()
        {
            // Binding port 0 lets the operating system choose an unused loopback port; the
            // listener is opened only to read that number and is stopped before the backend binds
            // the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The backend gets the chosen port and example-data.json from the test output
            // directory; the returned URL uses the same port and ends with a slash, which every
            // request path built in these tests relies on.
            return (Veldatix.Torvalix.Backend.Backend.Start(port, Path.Combine(AppContext.BaseDirectory, "example-data.json")), $"http://127.0.0.1:{port}/");
        }

        /// <summary>A new device signed in as anna at the backend, with the projects refreshed.</summary>
        public static async Task<App> SignIn(string url)
        {
            // Each call passes a newly created temporary directory to the platform initializer, so
            // no two app instances made here share a directory.
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));
            Screen.LetStartSettle();

            // Endpoints are set from the backend URL before the sign-in call, and the project list
            // is pulled after it; all three are awaited before the app is handed to the fixture.
            await app.Container.Resolve<IAuthorizationService>().UpdateEndpoints(url);
            await app.Container.Resolve<IAuthorizationService>().LoginIdentityServer4("anna", "anna-example");
            await app.Container.Resolve<IAppMainReplicator>().PullProjectsAsync();
            return app;
        }

        public async Task InitializeAsync()
        {
            (Backend, Url) = StartBackend();
            // The backend must be running before SignIn, which talks to it at Url.
            App = await SignIn(Url);
            // SingleOrDefault yields null when P1001 is absent, which skips the project pull and
            // leaves Plot null; it throws if two projects carry that number.
            HarbourHouses = Resolve<IProjectRepository>().FindAll().SingleOrDefault(x => x.No == "P1001");
            if (HarbourHouses != null)
            {
                // Only P1001 is pulled here; tests that need P1002 or P1003 pull those projects
                // themselves first.
                await Resolve<IAppMainReplicator>().PullProjectAsync(HarbourHouses);
                // Matching on the project id as well as the number keeps a plot numbered "1" that
                // belongs to another project out of the result.
                Plot = Resolve<IPlotRepository>().FindSet(x => x.ProjectId == HarbourHouses.SystemId && x.No == "1").SingleOrDefault();
            }
        }

        /// <summary>
        /// Only the backend is released here; the app and its temporary directory are left as they
        /// are.
        /// </summary>
        public async Task DisposeAsync() => await Backend.DisposeAsync();
    }

    /// <summary>
    /// xUnit builds one SignedInApp for the whole class and passes it to each test's constructor,
    /// so the tests share one signed-in app and one backend.
    /// </summary>
    public class SignInAndProjectsTests : IClassFixture<SignedInApp>
    {
        private readonly SignedInApp _signedIn;
        /// <summary>
        /// xUnit creates a new instance of this class for every test, so each test reads the
        /// backend through its own HttpClient.
        /// </summary>
        private readonly HttpClient _http = new HttpClient();

        public SignInAndProjectsTests(SignedInApp signedIn)
        {
            _signedIn = signedIn;
        }

        [Fact]
        public async Task TheUserSignsInAtTheIdentityServerTheServerUrlLeadsToAndARefreshListsTheProjectsOfTheUsersCompany()
        {
            // Reads the configuration the app stored during the fixture's sign-in; the tuple
            // comparison checks provider type, resource company and resource number in one
            // assertion.
            var config = _signedIn.Resolve<IAppConfigRepository>().Get();

            Assert.Equal((IdentityProviderType.IdentityServer4, "CRONUS", "R0001"), (config.IdentityProviderType, config.ResourceCompany, config.ResourceNo));
            // A second sign-in, with a wrong password, on the already signed-in app must return
            // false.
            Assert.False(await _signedIn.Resolve<IAuthorizationService>().LoginIdentityServer4("anna", "wrong"));
            // The numbers are sorted before comparing, so the repository's order does not matter;
            // exactly these three projects must be present and no others.
            Assert.Equal(new[] { "P1001", "P1002", "P1003" }, _signedIn.Resolve<IProjectRepository>().FindAll().Select(x => x.No).OrderBy(x => x));
        }

        private void openTile(string projectNo, string tile) => Screen.OpenTile(_signedIn.App, projectNo, tile);

        /// <summary>Opens the project's Plots tile and taps the plot.</summary>
        private PlotDetailsTabbedPageViewModel openPlot(string projectNo, string plotNo)
        {
            // The plot list is grouped, so the groups are flattened before the search; Single
            // throws when the plot number is missing or appears twice.
            openTile(projectNo, "PlotsPage");
            Screen.Shows<PlotsPageViewModel>(_signedIn.App).PlotViewModelGroups.SelectMany(x => x).Single(x => x.Entity.No == plotNo).NavigateToDetailsCommand.Execute();
            // The details page's view model is returned so callers can reach its tab view models
            // directly.
            return Screen.Shows<PlotDetailsTabbedPageViewModel>(_signedIn.App);
        }

        /// <summary>Presses the back button.</summary>
        private Task goBack() => _signedIn.App.Container.Resolve<Prism.Navigation.INavigationService>().GoBackAsync();

        /// <summary>The camera takes a photo of that name: one pixel, unless the content is given.</summary>
        internal static void CameraTakes(string name, byte[] content = null)
            => Xamarin.Essentials.MediaPicker.PhotosFolder = Path.GetDirectoryName(file(name, content ?? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC")));

        /// <summary>The element of a page or view that its XAML (or that of the class it derives from) names so.</summary>
        private static T named<T>(object view, string name)
        {
            // GetField with NonPublic does not return private fields declared on a base type, so
            // the search walks from the runtime type up the base types until one declares a field
            // of that name, as XAML-generated element fields are private.
            var type = view.GetType();
            // If no type in the chain declares the field, the walk passes object, type becomes
            // null, and the next GetField call throws a NullReferenceException.
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }

            // The field is read from the type where it was found; a T that does not match the
            // element's type throws InvalidCastException.
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(view);
        }

        /// <summary>A finger on the drawing of a view, laid out as a phone's page (360 x 640): pressed at the first point, moved to the
        /// others and released, on the touch effect its XAML gives it.</summary>
        private static void touch(VisualElement view, string canvasName, params Point[] points)
        {
            var canvas = named<SKCanvasView>(view, canvasName);
            // The canvas is laid out at 360 x 640 before it is redrawn, so it has a size when
            // InvalidateSurface runs.
            canvas.Layout(new Rectangle(0, 0, 360, 640));
            canvas.InvalidateSurface();
            // The effect is taken from the only logical child that carries effects; Single throws
            // if no child or several children have effects, and again if that child has more than
            // one effect.
            var effectOwner = view.LogicalChildren.Single(x => x.Effects.Any());
            var effect = (Veldatix.Base.App.Behaviors.CustomEventArgs.TouchEffect)effectOwner.Effects.Single();
            // The first point becomes Pressed, every later point Moved, and the last point is
            // repeated as Released. For (20,20) and (200,100) this gives Pressed at (20,20), Moved
            // at (200,100) and Released at (200,100); a single point gives just Pressed and
            // Released there. An empty points array throws at points[^1].
            var actions = points.Select((x, i) => (Point: x, Type: i == 0 ? TouchActionType.Pressed : TouchActionType.Moved)).Append((Point: points[^1], Type: TouchActionType.Released));
            foreach (var (point, type) in actions)
            {
                // Every event uses touch id 1; the contact flag is true for all events except the
                // final release.
                effect.OnTouchAction(effectOwner, new TouchActionEventArgs(1, type, point, type != TouchActionType.Released));
            }
        }

        /// <summary>
        /// Casts the top page to TabbedPage, which throws if another kind of page is on top, and
        /// returns the tabs' binding contexts in tab order.
        /// </summary>
        private object[] tabViewModels() => ((TabbedPage)Screen.Top(_signedIn.App)).Children.Select(x => x.BindingContext).ToArray();

        [Fact]
        public void APlotTappedInItsProjectOpensWithATabForEachOfItsPartsEachWithItsOwnViewModel()
        {
            var plotDetails = openPlot("P1001", "1");

            // Assert.Equal compares the arrays element by element, so the tabs must appear in
            // exactly this order and each must be bound to the matching view model.
            Assert.Equal(new object[] { plotDetails.PlotDocumentsTabViewModel, plotDetails.PlotCommentsTabViewModel, plotDetails.ChecklistCopiesTabViewModel, plotDetails.IssuesTabViewModel },
                tabViewModels());
        }

        [Fact]
        public void TheIssuesTileListsTheProjectsIssuesOnANewDevice()
        {
            openTile("P1001", "IssuesPage");

            var issues = Screen.Shows<IssuesTabbedPageViewModel>(_signedIn.App);
            // Both tabs of the issues page must be bound, in this order, to the page view model's
            // own tab view models.
            Assert.Equal(new object[] { issues.IssuesTabViewModel, issues.IssueDrawingsTabViewModel }, tabViewModels());
            // Assert.Single fails unless the list holds exactly one issue, and returns that issue
            // for the number check.
            Assert.Equal("I0001", Assert.Single(issues.IssuesTabViewModel.IssueViewModels).Entity.No);
        }

        private async Task flushQueues()
        {
            // The high priority queue is flushed to completion before the normal priority one
            // starts.
            await _signedIn.Resolve<IHighPrioMessageQueue>().FlushQueue();
            await _signedIn.Resolve<INormalPrioMessageQueue>().FlushQueue();
        }

        /// <summary>
        /// Returns the backend's raw JSON for one project under a fixed company segment. Tests
        /// match fragments of compact JSON in it, so the spacing and key order in their expected
        /// strings must match the backend's output.
        /// </summary>
        private async Task<string> backendProject(string urlSafeNo) => await _http.GetStringAsync($"{_signedIn.Url}api/v1/companies/Q1JPTlVT/projects/{urlSafeNo}");

        [Fact]
        public async Task CommentsAndANewIssueWithAPhotoMadeOnTheDeviceReachTheBackendInOneProjectPost()
        {
            // A plot comment is added first, then an issue comment, then a new issue, all before
            // the single flush, so all three go out in the same round.
            var plotComments = openPlot("P1001", "1").PlotCommentsTabViewModel;
            plotComments.NewCommentText = "Gutter is leaking";
            plotComments.AddCommentCommand.Execute();

            openTile("P1001", "IssuesPage");
            var issues = Screen.Shows<IssuesTabbedPageViewModel>(_signedIn.App).IssuesTabViewModel;
            // Opens the existing issue I0001 so that a comment is added to an issue as well as to
            // a plot.
            issues.IssueViewModels.Single(x => x.Entity.No == "I0001").NavigateToDetailsCommand.Execute();
            var issueComments = Screen.Shows<IssueDetailsTabbedPageViewModel>(_signedIn.App).IssueCommentsTabViewModel;
            issueComments.NewCommentText = "Glass delivered";
            issueComments.AddCommentCommand.Execute();
            // Going back returns to the issues page, whose Add command starts the creation of a
            // new issue.
            await goBack();
            Screen.Shows<IssuesTabbedPageViewModel>(_signedIn.App).IssuesTabViewModel.AddCommand.Execute();
            var issueDetails = Screen.Shows<IssueCreationDetailsPageViewModel>(_signedIn.App);
            issueDetails.IssueViewModel.Entity.Description = "Door handle loose";
            issueDetails.NextCommand.Execute();
            // The camera is prepared before the photo command runs, so the photo is taken from the
            // folder holding door.png.
            CameraTakes("door.png");
            var issuePhotos = Screen.Shows<IssueCreationPhotosPageViewModel>(_signedIn.App);
            issuePhotos.TakePhotoCommand.Execute();
            // The photo's view model is added asynchronously, so the test waits until exactly one
            // document is counted across all groups.
            Screen.WaitUntil(() => issuePhotos.GroupedDocumentViewModels.Sum(x => x.Count) == 1);
            issuePhotos.SendDocumentsCommand.Execute();
            await flushQueues();

            var project = await backendProject("UDEwMDE");
            Assert.Contains("Gutter is leaking", project);
            // After the flush, the local plot comment must carry ModificationStatus.None again.
            Assert.Equal(ModificationStatus.None, _signedIn.Resolve<IPlotCommentRepository>().Get(x => x.Comment == "Gutter is leaking").ModificationStatus);
            Assert.Contains("Glass delivered", project);
            var newIssue = _signedIn.Resolve<IIssueRepository>().Get(x => x.Description == "Door handle loose");
            // The backend must have given the new issue a number, which the flush wrote back to
            // the local issue.
            Assert.False(string.IsNullOrEmpty(newIssue.No));
            // Spaces are removed so the expected fragment matches compact JSON; the issue id's
            // GUID text contains no spaces and is left unchanged.
            Assert.Contains($"\"LinkedToId\": \"{newIssue.SystemId}\", \"DocumentId\"".Replace(" ", ""), project);
        }

        [Fact]
        public async Task QuantitiesAndASignatureRecordedOnAMaintenancePlotReachTheBackendAndAPullWithTheSignatureKeepsIt()
        {
            // P1003 is pulled here because the fixture pulls only P1001.
            var project = _signedIn.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1003");
            await _signedIn.Resolve<IAppMainReplicator>().PullProjectAsync(project);
            var plotDetails = openPlot("P1003", "11");
            // Opens the first room of plot 11, whose page lists its settlement lines.
            plotDetails.RoomsTabViewModel.RoomViewModels.First().NavigateToDetailsCommand.Execute();
            Screen.Shows<SettlementLinesPageViewModel>(_signedIn.App).AddCommand.Execute();
            var quantities = Screen.Shows<SettlementQuantitiesPickerPopupPageViewModel>(_signedIn.App);
            // The picker loads its items asynchronously; both quantities must be present before
            // any is picked.
            Screen.WaitUntil(() => quantities.ItemPickerItems.Count == 2);
            // ToList takes a snapshot of the items, so the loop is not disturbed if a selection
            // changes the picker's collection; assigning each item in turn picks both.
            quantities.ItemPickerItems.ToList().ForEach(x => quantities.SelectedPickerItem = x);
            // The search is set after both items were picked, so the picker is confirmed while a
            // search is active; the wait below still expects two settlement lines.
            quantities.ItemFilter = "tiles";
            quantities.ReadyCommand.Execute();
            var settlementLines = Screen.Shows<SettlementLinesPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => settlementLines.SettlementLineViewModels.Count == 2);
            // Quantities are entered as text, as the entry fields bind them.
            settlementLines.SettlementLineViewModels[0].RecordingQuantity = "12.5";
            settlementLines.SettlementLineViewModels[1].RecordingQuantity = "3";
            // Going back from the room returns to the plot's tabbed page, where the extension
            // lines tab is selected by its binding context rather than by its index.
            await goBack();
            var tabs = (TabbedPage)Screen.Top(_signedIn.App);
            tabs.CurrentPage = tabs.Children.Single(x => x.BindingContext == plotDetails.ExtensionLinesTabViewModel);
            plotDetails.ExtensionLinesTabViewModel.AddCommand.Execute();
            var extensions = Screen.Shows<ExtensionsPickerPopupPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => extensions.ItemPickerItems.Count == 2);
            extensions.ItemPickerItems.ToList().ForEach(x => extensions.SelectedPickerItem = x);
            extensions.ReadyCommand.Execute();
            var treeNodes = plotDetails.ExtensionLinesTabViewModel.ExtensionLineTreeViewModel.TreeNodeViewModels;
            // Only tree nodes without children are counted as extension lines; the wait expects
            // two of them, one for each picked extension.
            Screen.WaitUntil(() => treeNodes.Count(x => !x.Children.Any()) == 2);
            var extensionLines = treeNodes.Where(x => !x.Children.Any()).ToList();
            extensionLines[0].EntityViewModel.Quantity = "2";
            extensionLines[1].EntityViewModel.Quantity = "5";
            plotDetails.RoomsTabViewModel.NavigateToSignatureCommand.Execute();
            var signature = Screen.Shows<Veldatix.Torvalix.App.ViewModel.PageViewModels.SignaturePageViewModel>(_signedIn.App);
            // Sets the signature directly as Base64 text of four fixed bytes instead of drawing
            // it.
            signature.Base64Signature = Convert.ToBase64String(new byte[] { 137, 80, 78, 71 });
            signature.SaveSignatureCommand.Execute();
            // PostProject is not awaited; the queued messages are sent by the flush that follows.
            _signedIn.Resolve<IAppMainReplicator>().PostProject(project.SystemId);
            await flushQueues();

            var posted = await backendProject("UDEwMDM");
            // All four recorded quantities, two from settlement lines and two from extension
            // lines, must appear in the posted project.
            Assert.Contains("\"RecordingQuantity\":12.5", posted);
            Assert.Contains("\"RecordingQuantity\":3", posted);
            Assert.Contains("\"RecordingQuantity\":2", posted);
            Assert.Contains("\"RecordingQuantity\":5", posted);
            Assert.Contains("\"Signature\":\"iVBORw==\"", posted);
            // After the post, no settlement line of P1003 may be left without a line number.
            Assert.DoesNotContain(_signedIn.Resolve<ISettlementLineRepository>().FindSet(x => x.ProjectId == project.SystemId), x => x.LineNo == null);
            var plotId = _signedIn.Resolve<IPlotRepository>().Get(x => x.ProjectId == project.SystemId && x.No == "11").SystemId;
            var signatures = _signedIn.Resolve<ISignatureRepository>();
            // The local signature of plot 11 is deleted, so the pull that follows must bring it
            // back from the backend.
            signatures.Delete(signatures.Get(x => x.ParentId == plotId));
            await _signedIn.Resolve<IAppMainReplicator>().PullProjectAsync(project);
            Assert.True(signatures.Exists(x => x.ParentId == plotId));
        }

        [Fact]
        public async Task ThePlotsAreFilteredByTheBlockAndStatusPickedAlsoWhenTheSearchOfThePickerHidesThem()
        {
            // P1003 is pulled first because the fixture pulls only P1001.
            await _signedIn.Resolve<IAppMainReplicator>().PullProjectAsync(_signedIn.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1003"));
            openTile("P1003", "PlotsPage");
            var plots = Screen.Shows<PlotsPageViewModel>(_signedIn.App);
            plots.FilterCommand.Execute();
            var filter = Screen.Shows<PlotFilterPopupPageViewModel>(_signedIn.App);
            filter.NavigateToBlockNoFilterCommand.Execute();
            // Block "B" is picked and then the picker search is set to "a" before applying, so the
            // filter is applied while the search is active.
            pickHidden(Screen.Shows<ItemsPickerPopupPageViewModel>(_signedIn.App), "B", "a", x => x.ApplyFilterCommand.Execute());
            filter.NavigateToStatusFilterCommand.Execute();
            // The same steps apply to the status picker, picking "MMR status open" and searching
            // "finish".
            pickHidden(Screen.Shows<EnumsPickerPopupPageViewModel>(_signedIn.App), "MMR status open", "finish", x => x.ApplyFilterCommand.Execute());
            filter.SaveCommand.Execute();
            try
            {
                // Only plot 13 may remain after both filters; the text names the wait if it times
                // out.
                Screen.WaitUntil(() => plots.PlotViewModelGroups.SelectMany(x => x).Select(x => x.Entity.No).SequenceEqual(new[] { "13" }), "plot 13 alone");
            }
            finally
            {
                Thread.Sleep(300); // the app ignores a second tap of the filter within 250 ms
                // The finally block resets the filter even when the wait fails, so later tests on
                // the shared app see all plots of P1003 again.
                plots.FilterCommand.Execute();
                Screen.Shows<PlotFilterPopupPageViewModel>(_signedIn.App).ResetCommand.Execute();
                // Confirms that the app is back on the plots page after the reset.
                Screen.Shows<PlotsPageViewModel>(_signedIn.App);
            }

            void pickHidden<T>(T picker, string item, string search, Action<T> apply) where T : MultiselectPickerBasePageViewModel
            {
                // Both items must have loaded before one is picked by its description.
                Screen.WaitUntil(() => picker.ItemPickerItems.Count == 2, "the items to pick");
                picker.ItemPickerItems.Single(x => x.PickerItem.Description == item).IsSelected = true;
                picker.ItemFilter = search;
                apply(picker);
                // Applying must return to the filter popup before the next picker is opened.
                Screen.Shows<PlotFilterPopupPageViewModel>(_signedIn.App);
            }
        }

        [Fact]
        public async Task AProjectsElementsAreListedFoundBySearchAndAnElementOpensWithItsDocumentsChecklistsAndIssues()
        {
            // P1002 is pulled first because the fixture pulls only P1001.
            await _signedIn.Resolve<IAppMainReplicator>().PullProjectAsync(_signedIn.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1002"));
            openTile("P1002", "ElementsPage");
            var elements = Screen.Shows<ElementsPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => elements.ElementViewModels.Count == 2, "the project's two elements");

            // The search "roo" must narrow the two elements down to one, which is then opened.
            elements.SearchFilter = "roo";
            Screen.WaitUntil(() => elements.ElementViewModels.Count == 1, "the element found");
            elements.ElementViewModels.Single().NavigateToDetailsCommand.Execute();

            var details = Screen.Shows<ElementDetailsTabbedPageViewModel>(_signedIn.App);
            Assert.Equal(new object[] { details.ElementDocumentsTabViewModel, details.ChecklistCopiesTabViewModel, details.IssuesTabViewModel }, tabViewModels());
            // Each tab must have a binding context; a null one would fail here even if the order
            // check above passed.
            Assert.DoesNotContain(null, tabViewModels());
            Assert.EndsWith("ROOF", details.Title);
        }

        [Fact]
        public void RefreshingAProjectBringsItsPlotsAndNothingOfAnotherProject()
        {
            // The shared fixture pulled P1001, so exactly plots "1" and "2" must belong to it.
            Assert.Equal(new[] { "1", "2" }, _signedIn.Resolve<IPlotRepository>().FindSet(x => x.ProjectId == _signedIn.HarbourHouses.SystemId).Select(x => x.No).OrderBy(x => x));
            // P1001 must have no elements after its pull; elements are checked under P1002 in
            // another test.
            Assert.Empty(_signedIn.Resolve<IElementRepository>().FindSet(x => x.ProjectId == _signedIn.HarbourHouses.SystemId));
        }

        private static string file(string name, byte[] content)
        {
            // Every file gets its own new temporary directory, so equal names never clash and
            // CameraTakes can point at a folder holding only that file.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// The document number is turned into UTF-8 Base64 with trailing '=' removed; for example
        /// "AB" becomes "QUI=" and then "QUI" in the path.
        /// </summary>
        private async Task<string> backendContent(string documentNo)
            => await _http.GetStringAsync($"{_signedIn.Url}api/v1/documents/{Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(documentNo)).TrimEnd('=')}/contents");

        [Fact]
        public async Task ProjectDocumentsAreTakenAttachedDescribedLinkedAndDeletedAndWhatIsLeftArrivesWholeTheLargeOneAfterOneSetOfChunksAndABackOfficeDocumentOpens()
        {
            openTile("P1001", "ProjectDocumentsPage");
            var page = Screen.Shows<ProjectDocumentsPageViewModel>(_signedIn.App);
            var handover = page.GroupedDocumentViewModels[0].Single(x => x.Entity.FileName == "handover.pdf");
            // Opening the back-office document must write it to the app data directory, and the
            // test reads it back from there.
            handover.OpenDocument.Execute(null);
            var opened = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "handover.pdf");
            Screen.WaitUntil(() => File.Exists(opened), "the back-office document opened");
            Assert.StartsWith("%PDF-1.4 handover folder", File.ReadAllText(opened));

            // Index 1 is the group where photos and files made on the device appear; index 0 holds
            // the back-office document handover.pdf.
            var local = page.GroupedDocumentViewModels[1];
            CameraTakes("site.png");
            page.TakePhotoCommand.Execute();
            Screen.WaitUntil(() => local.Count == 1, "the photo");
            // Three files are attached: two PDFs, a text file the page must not take, and 400000
            // zero bytes as the large document.
            foreach (var (name, content) in new[] { ("snags.pdf", "%PDF-1.4 snags"u8.ToArray()), ("notes.txt", "notes"u8.ToArray()), ("drawings.pdf", new byte[400000]) })
            {
                Xamarin.Essentials.FilePicker.FileToPick = file(name, content);
                page.AttachFileCommand.Execute();
                // Each attachment is followed by a 300 ms pause before the next file is set in the
                // picker.
                Thread.Sleep(300);
            }

            // Three documents are expected: the photo and the two PDFs, without the text file.
            Screen.WaitUntil(() => local.Count == 3, "the photo and the two PDFs");
            Assert.DoesNotContain(local, x => x.Entity.FileName.EndsWith(".txt"));
            var photo = local.Single(x => x.Entity.FileName.EndsWith(".png") || x.Entity.FileName.EndsWith(".jpg"));
            photo.Description = "Site entrance";
            linkToBothPlots(photo);
            // The answer is queued before the delete command raises its confirmation dialog.
            Page.DialogAnswers.Enqueue("Delete");
            local.Single(x => x.Entity.FileName == "snags.pdf").DeleteCommand.Execute();
            Screen.WaitUntil(() => local.Count == 2, "the PDF deleted");
            _signedIn.Resolve<IAppMainReplicator>().PostProject(_signedIn.HarbourHouses.SystemId);
            var documents = _signedIn.Resolve<ITorvalixDocumentRepository>();
            // The queues are flushed twice in a row before any check of the backend.
            await flushQueues();
            await flushQueues();

            // Every document still listed must have received a document number from the backend.
            Assert.DoesNotContain(local, x => string.IsNullOrEmpty(documents.GetById(x.Entity.SystemId).DocumentNo));
            var project = await backendProject("UDEwMDE");
            Assert.Contains("\"Description\":\"Site entrance\"", project);
            // Splitting on the fragment yields one part more than it has matches, so three matches
            // give four parts and a count of 3.
            Assert.Equal(3, project.Split($"\"DocumentId\":\"{photo.Entity.SystemId}\"").Length - 1);
            // The deleted PDF must never have reached the backend.
            Assert.DoesNotContain("snags.pdf", project);
            // The large document's content must come back whole: 400000 bytes after Base64
            // decoding.
            Assert.Equal(400000, Convert.FromBase64String(await backendContent(documents.Get(x => x.FileName == "drawings.pdf").DocumentNo)).Length);

            CameraTakes("gate.png");
            page.TakePhotoCommand.Execute();
            Screen.WaitUntil(() => local.Count == 3, "the second photo");
            // The earlier documents already have numbers from the post, so the only document
            // without one is the new gate photo.
            var gate = local.Single(x => string.IsNullOrEmpty(documents.GetById(x.Entity.SystemId).DocumentNo));
            linkToBothPlots(gate);
            // The photo is then deleted from the document list of plot 1.
            var plotDocuments = openPlot("P1001", "1").PlotDocumentsTabViewModel.GroupedDocumentViewModels[1];
            Page.DialogAnswers.Enqueue("Delete");
            plotDocuments.Single(x => x.Entity.SystemId == gate.Entity.SystemId).DeleteCommand.Execute();
            Screen.WaitUntil(() => plotDocuments.All(x => x.Entity.SystemId != gate.Entity.SystemId), "the second photo deleted from the plot");
            // After that deletion, two document links for the gate photo must remain in the
            // repository.
            Assert.Equal(2, _signedIn.Resolve<IDocumentLinkRepository>().FindSet(x => x.DocumentId == gate.Entity.SystemId).Count());

            void linkToBothPlots(TorvalixDocumentViewModel document)
            {
                // The answer "Plots" is queued for the link dialog, and every plot in the picker
                // is picked before confirming.
                Page.DialogAnswers.Enqueue("Plots");
                document.LinkCommand.Execute();
                var plots = Screen.Shows<PlotsPickerPopupPageViewModel>(_signedIn.App);
                Screen.WaitUntil(() => plots.ItemPickerItems.Count == 2, "the plots");
                plots.ItemPickerItems.ToList().ForEach(x => plots.SelectedPickerItem = x);
                plots.ReadyCommand.Execute();
            }
        }

        [Fact]
        public async Task APhotoDrawnOnInRedIsSavedWithTheStrokeAndANewThumbnail()
        {
            openTile("P1001", "ProjectDocumentsPage");
            var page = Screen.Shows<ProjectDocumentsPageViewModel>(_signedIn.App);
            var local = page.GroupedDocumentViewModels[1];
            // Earlier tests on the shared app may already have left photos here, so the new one is
            // found by the ids recorded before it is taken.
            var before = local.Select(x => x.Entity.SystemId).ToList();
            using (var grey = new SKBitmap(240, 160))
            {
                // A uniform grey 240 x 160 PNG is encoded, so any red pixel in the saved photo can
                // only come from drawing.
                grey.Erase(SKColors.Gray);
                CameraTakes("wall.png", SKImage.FromBitmap(grey).Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }

            page.TakePhotoCommand.Execute();
            Screen.WaitUntil(() => local.Count == before.Count + 1, "the photo");
            var card = local.Single(x => !before.Contains(x.Entity.SystemId));
            var documents = _signedIn.Resolve<ITorvalixDocumentRepository>();
            var photo = documents.GetById(card.Entity.SystemId);
            // The draw command opens the photo editor, and its page is reached as the top page.
            card.DrawCommand.Execute();
            Screen.Shows<PhotoEditPageViewModel>(_signedIn.App);
            var editor = (PhotoEditPage)Screen.Top(_signedIn.App);
            // The red swatch is reached through two private fields, the colour picker of the
            // editor and the red content view inside it, and is tapped through its tap gesture
            // recognizer.
            var red = (BoxView)named<ContentView>(named<ColorPicker>(editor, "_colorPicker"), "_redColorContentView").Content;
            red.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(red);
            // One stroke is drawn from (20,20) to (200,100).
            touch(editor, "_canvasView", new Point(20, 20), new Point(200, 100));
            // The answer "OK" is queued for the dialog that leaving the editor raises.
            Page.DialogAnswers.Enqueue("OK");
            await goBack();

            // Saving is asynchronous, so the test waits until the stored thumbnail differs from
            // the one read before drawing.
            Screen.WaitUntil(() => !documents.GetById(photo.SystemId).Thumbnail.SequenceEqual(photo.Thumbnail), "the drawn photo saved");
            using var drawn = SKBitmap.Decode(_signedIn.Resolve<ISqliteBlobStorage>().Get(photo.BlobIdx).Blob);
            // The size must be unchanged. Pixel (110,60) is the midpoint of the stroke, halfway
            // between 20 and 200 and between 20 and 100, and must be red. Pixel (20,140) is away
            // from the stroke and must stay grey.
            Assert.Equal((240, 160, SKColors.Red, SKColors.Gray), (drawn.Width, drawn.Height, drawn.GetPixel(110, 60), drawn.GetPixel(20, 140)));
        }

        [Fact]
        public async Task ADeliveryWithAnOpenChecklistIsNotSignedAndOneSignedByBothBuyersKeepsItsSignaturesThroughAPostAndARefresh()
        {
            openTile("P1001", "DeliveriesPage");
            var deliveries = Screen.Shows<DeliveriesPageViewModel>(_signedIn.App).DeliveryViewModelGroups;
            // Delivery DL002 has an open checklist, so its buyer signature must not open.
            deliveries.SelectMany(x => x).Single(x => x.Entity.No == "DL002").NavigateToDetailsCommand.Execute();
            Screen.Shows<DeliveryDetailsTabbedPageViewModel>(_signedIn.App).DeliverySummaryTabViewModel.NavigateToBuyerSignatureCommand.Execute();
            // After 500 ms the tabbed details page must still be on top, which shows the signature
            // page was not opened.
            Thread.Sleep(500);
            Assert.IsType<DeliveryDetailsTabbedPageViewModel>(Screen.Top(_signedIn.App).BindingContext);
            await goBack();

            deliveries.SelectMany(x => x).Single(x => x.Entity.No == "DL001").NavigateToDetailsCommand.Execute();
            var summary = Screen.Shows<DeliveryDetailsTabbedPageViewModel>(_signedIn.App).DeliverySummaryTabViewModel;
            // Both buyer signatures are saved the same way, and each time the test returns to the
            // details page.
            foreach (var signBuyer in new[] { summary.NavigateToBuyerSignatureCommand, summary.NavigateToSecondBuyerSignatureCommand })
            {
                signBuyer.Execute();
                var signature = Screen.Shows<DeliverySignaturePageViewModel>(_signedIn.App);
                signature.Base64Signature = Convert.ToBase64String(new byte[] { 137, 80, 78, 71 });
                signature.SaveSignatureCommand.Execute();
                await goBack();
                Screen.Shows<DeliveryDetailsTabbedPageViewModel>(_signedIn.App);
            }

            // The project is posted, the queues are flushed, and the project is pulled again, so
            // the signatures must survive a round trip through the backend.
            _signedIn.Resolve<IAppMainReplicator>().PostProject(_signedIn.HarbourHouses.SystemId);
            await flushQueues();
            await _signedIn.Resolve<IAppMainReplicator>().PullProjectAsync(_signedIn.HarbourHouses);

            var delivery = _signedIn.Resolve<IDeliveryRepository>().Get(x => x.No == "DL001");
            Assert.True(_signedIn.Resolve<ISignatureRepository>().Exists(x => x.ParentId == delivery.BuyerSignatureId));
            Assert.True(_signedIn.Resolve<ISignatureRepository>().Exists(x => x.ParentId == delivery.SecondBuyerSignatureId));
            // The posted project must carry the buyer signature id that the local delivery holds.
            Assert.Contains($"\"BuyerSignatureId\":\"{delivery.BuyerSignatureId}\"", await backendProject("UDEwMDE"));
        }

        [Fact]
        public async Task AChecklistCopyIsMadeFilledRefusedWhileIncompleteSignedAndFinishedWithItsValuesAndSigner()
        {
            openTile("P1001", "ChecklistCopiesPage");
            var copies = Screen.Shows<ChecklistCopiesPageViewModel>(_signedIn.App);
            copies.AddCommand.Execute();
            var creation = Screen.Shows<ChecklistCopyCreationPopupPageViewModel>(_signedIn.App);
            // Creating a copy before a checklist is picked must not create one.
            creation.CreateCommand.Execute();
            Assert.Empty(copies.ChecklistCopyViewModelGroups);
            creation.PickChecklistCommand.Execute();
            var picker = Screen.Shows<ChecklistPickerPopupPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => picker.ItemPickerItems.Count == 2, "the checklists");
            picker.SelectedItem = picker.ItemPickerItems.Single(x => x.Code == "HANDOVER");
            Screen.Shows<ChecklistCopyCreationPopupPageViewModel>(_signedIn.App);
            // The test pauses 300 ms before pressing Create again.
            Thread.Sleep(300);
            creation.CreateCommand.Execute();
            Screen.WaitUntil(() => copies.ChecklistCopyViewModelGroups.Count == 1, "the new checklist copy");
            copies.ChecklistCopyViewModelGroups[0][0].NavigateToDetailsCommand.Execute();
            var lines = Screen.Shows<ChecklistCopyLinesPageViewModel>(_signedIn.App);
            // Four lines are expected before any value is filled in.
            Screen.WaitUntil(() => lines.ChecklistCopyLineViewModels.Count == 4, "the lines without the one shown for an answer");

            // The answer "Yes" is queued and the test waits until the dialog has consumed it.
            // Because the copy is still incomplete, its status must stay Open.
            Page.DialogAnswers.Enqueue("Yes");
            lines.PostCommand.Execute();
            Screen.WaitUntil(() => !Page.DialogAnswers.Any(), "the question to finish");
            var copy = lines.ChecklistCopyLineViewModels[0].Entity.ChecklistCopyId;
            var checklistCopies = _signedIn.Resolve<IChecklistCopyRepository>();
            Assert.Equal(ChecklistCopyStatusType.Open, checklistCopies.GetById(copy).Status);
            lines.ChecklistCopyLineViewModels[1].NumericValue = "123456";
            var keys = lines.ChecklistCopyLineViewModels[2];
            // The option is picked by its code from the line's own option values.
            keys.SelectedOptionValue = keys.ChecklistOptionValues.Single(x => x.Code == "YES");
            // The line codes must appear in exactly this order.
            Assert.Equal(new[] { "OUTSIDE", "METER", "KEYS", "KEYCOUNT" }, lines.ChecklistCopyLineViewModels.Select(x => x.Entity.LineCode));
            lines.NavigateToSignatureCommand.Execute();
            var signature = Screen.Shows<ChecklistCopySignaturePageViewModel>(_signedIn.App);
            (signature.Signer, signature.EmailSigner) = ("Bob Buyer", "bob@buyer.example");
            signature.Base64Signature = Convert.ToBase64String(new byte[] { 137, 80, 78, 71 });
            await goBack();
            Screen.Shows<ChecklistCopyLinesPageViewModel>(_signedIn.App);
            Thread.Sleep(300);
            lines.PostCommand.Execute();
            // The second post happens after the copy is filled and signed, and must finish the
            // copy.
            Screen.WaitUntil(() => checklistCopies.GetById(copy).Status == ChecklistCopyStatusType.Finished, "the checklist copy finished");
            await flushQueues();

            var project = await backendProject("UDEwMDE");
            Assert.Contains("\"Signer\":\"Bob Buyer\",\"EmailSigner\":\"bob@buyer.example\"", project);
            // The METER line code must appear somewhere from 400 characters before the entered
            // value "123456"; if that value is missing, IndexOf returns -1 and Substring throws.
            Assert.Contains("\"LineCode\":\"METER\"", project.Substring(project.IndexOf("123456", StringComparison.Ordinal) - 400));
            Assert.Contains($"\"ParentId\":\"{copy}\"", project);
        }

        [Fact]
        public async Task AnIssueIsMadeOnAPlotsDrawingWithItsPinpointPhotoAndChecklistArrivesNumberedAndIsFinishedWithItsChecklist()
        {
            var plotIssues = openPlot("P1001", "1").IssuesTabViewModel;
            plotIssues.AddCommand.Execute();
            var details = Screen.Shows<IssueCreationDetailsPageViewModel>(_signedIn.App);
            details.IssueViewModel.Entity.Description = "Water on the bathroom floor";
            // The issue type is picked by its code, and that type's checklist is later shown with
            // two lines.
            details.IssueViewModel.PickIssueTypeCommand.Execute();
            var issueTypes = Screen.Shows<IssueTypePopupPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => issueTypes.ItemPickerItems.Any(), "the issue types");
            issueTypes.SelectedItem = issueTypes.ItemPickerItems.Single(x => x.Code == "WATER");
            Screen.Shows<IssueCreationDetailsPageViewModel>(_signedIn.App).NextCommand.Execute();
            var drawings = Screen.Shows<IssueCreationDrawingsPageViewModel>(_signedIn.App);
            // The plot's single drawing is opened to place the pin.
            Screen.WaitUntil(() => drawings.DocumentViewModels.Count == 1, "the plot's registration drawing");
            drawings.DocumentViewModels[0].OpenDocument.Execute(null);
            var pinpoint = Screen.Shows<IssueCreationPinpointPageViewModel>(_signedIn.App);
            var canvas = named<SKCanvasView>(Screen.Top(_signedIn.App), "canvasView");
            // The test waits until the drawing's blob is loaded before redrawing the canvas and
            // touching it.
            Screen.WaitUntil(() => pinpoint.DocumentViewModel?.Entity.BlobIdx != null, "the drawing");
            canvas.InvalidateSurface();
            // A press and a release at (180,135) send a tap to the canvas through SkiaSharp's
            // touch event.
            foreach (var touch in new[] { SKTouchAction.Pressed, SKTouchAction.Released })
            {
                canvas.SendTouch(new SKTouchEventArgs(1, touch, new SkiaSharp.SKPoint(180, 135), touch == SKTouchAction.Pressed));
            }

            pinpoint.NextCommand.Execute();
            CameraTakes("tap.png");
            var photos = Screen.Shows<IssueCreationPhotosPageViewModel>(_signedIn.App);
            photos.TakePhotoCommand.Execute();
            Screen.WaitUntil(() => photos.GroupedDocumentViewModels.Sum(x => x.Count) == 1, "the photo");
            photos.NextCommand.Execute();
            var checklist = Screen.Shows<ChecklistCopyLinesPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => checklist.ChecklistCopyLineViewModels.Count == 2, "the issue type's checklist");
            checklist.ChecklistCopyLineViewModels[0].TextValue = "Leaking tap";
            checklist.ChecklistCopyLineViewModels[1].SelectedOptionValue = checklist.ChecklistCopyLineViewModels[1].ChecklistOptionValues.Single(x => x.Code == "YES");
            checklist.PostCommand.Execute();
            Screen.Shows<PlotDetailsTabbedPageViewModel>(_signedIn.App);
            await flushQueues();

            var issue = _signedIn.Resolve<IIssueRepository>().Get(x => x.Description == "Water on the bathroom floor");
            Assert.False(string.IsNullOrEmpty(issue.No));
            var project = await backendProject("UDEwMDE");
            Assert.Contains($"\"IssueId\":\"{issue.SystemId}\",\"LinkedToType\":1", project);
            // The pinpoint is checked on the backend with its document id, usage and the point
            // stored from the tap.
            Assert.Contains($"\"LinkedToId\":\"{issue.SystemId}\",\"DocumentId\":\"a7b8c9d0-0000-4000-8000-000000000001\",\"Usage\":0,\"PointX\":32.0,\"PointY\":24.0", project);

            openTile("P1001", "IssuesPage");
            var drawingsTab = Screen.Shows<IssuesTabbedPageViewModel>(_signedIn.App).IssueDrawingsTabViewModel;
            // OnPageAppearing is called directly so the tab loads its data, as no page appearance
            // event occurs here.
            drawingsTab.OnPageAppearing();
            Screen.WaitUntil(() => drawingsTab.IssueDrawingViewModels.Count == 1, "the drawing with the issues' pins");
            plotIssues = openPlot("P1001", "1").IssuesTabViewModel;
            plotIssues.OnPageAppearing();
            Screen.WaitUntil(() => plotIssues.IssueViewModels.Any(x => x.Entity.SystemId == issue.SystemId), "the new issue on the plot");
            plotIssues.IssueViewModels.Single(x => x.Entity.SystemId == issue.SystemId).NavigateToDetailsCommand.Execute();
            var issuePage = Screen.Shows<IssueDetailsTabbedPageViewModel>(_signedIn.App);
            var issueTabs = (TabbedPage)Screen.Top(_signedIn.App);
            // The third tab is selected, and the wait below confirms it shows the issue's stored
            // pinpoint.
            issueTabs.CurrentPage = issueTabs.Children[2];
            Screen.WaitUntil(() => issuePage.IssuePinpointTabViewModel.DocumentUsage is { PointX: 32m, PointY: 24m }, "the issue's pinpoint on its tab");
            // "OK" is queued for the dialog the tap raises, and the stored usage must move to the
            // new point.
            Page.DialogAnswers.Enqueue("OK");
            touch(((ContentPage)issueTabs.CurrentPage).Content, "canvasView", new Point(90, 90));
            var usages = _signedIn.Resolve<Veldatix.Torvalix.App.Interface.Repositories.IDocumentUsageRepository>();
            Screen.WaitUntil(() => usages.GetById(issuePage.IssuePinpointTabViewModel.DocumentUsage.SystemId) is { PointX: 16m, PointY: 16m }, "the pinpoint moved");
            var issueDetails = issuePage.IssueDetailsTabViewModel;
            // A solution is entered and saved before posting, and the wait requires the issue to
            // become Finished.
            issueDetails.IssueViewModel.EditSolutionCommand.Execute();
            var solution = Screen.Shows<IssueSolutionEditorPopupPageViewModel>(_signedIn.App);
            solution.Solution = "Tap replaced";
            solution.SaveCommand.Execute();
            Screen.Shows<IssueDetailsTabbedPageViewModel>(_signedIn.App);
            issueDetails.PostCommand.Execute();
            Screen.WaitUntil(() => _signedIn.Resolve<IIssueRepository>().GetById(issue.SystemId).Status == IssueStatusType.Finished, "the issue finished");
            await flushQueues();

            project = await backendProject("UDEwMDE");
            Assert.Contains($"\"No\":\"{issue.No}\",\"Description\":\"Water on the bathroom floor\",\"Status\":17", project);
            // The checklist copy linked to the issue must have been finished together with it.
            var checklistCopyId = _signedIn.Resolve<IChecklistCopyLinkRepository>().Get(x => x.LinkedToId == issue.SystemId).ChecklistCopyId;
            Assert.Equal(ChecklistCopyStatusType.Finished, _signedIn.Resolve<IChecklistCopyRepository>().GetById(checklistCopyId).Status);
        }

        [Fact]
        public async Task AnOpenApplicationIsPostedWithItsReceiptsAnApprovedOneIsNotOneInQuotationIsSentAgainAndAPurchaseOrderMakesANewOne()
        {
            openTile("P1001", "VendorsPage");
            var vendors = Screen.Shows<VendorsPageViewModel>(_signedIn.App);
            // The vendor list is refreshed through its refresh service before two vendors are
            // expected.
            vendors.RefreshService.RefreshCommand.Execute();
            Screen.WaitUntil(() => vendors.VendorViewModels.Count == 2, "the vendors");
            vendors.VendorViewModels.Single(x => x.Entity.No == "V0002").NavigateToDetailsCommand.Execute();
            Screen.Shows<ApplicationsPageViewModel>(_signedIn.App).ApplicationViewModels.Single(x => x.Entity.No == "A0002").NavigateToDetailsCommand.Execute();
            // Posting the approved application A0002 must queue no message at all.
            Screen.Shows<ApplicationDetailsTabbedPageViewModel>(_signedIn.App).PostCommand.Execute();
            Assert.Empty(_signedIn.Resolve<IQueueItemRepository>().FindAll());
            await goBack();
            var inQuotation = Screen.Shows<ApplicationsPageViewModel>(_signedIn.App).ApplicationViewModels.Single(x => x.Entity.No == "A0003");
            // A0003 is shown as Open and editable; it is posted with one unit to receive.
            Assert.Equal(("Open", true), (inQuotation.StatusDescription, inQuotation.IsEditable));
            inQuotation.NavigateToDetailsCommand.Execute();
            var quotationDetails = Screen.Shows<ApplicationDetailsTabbedPageViewModel>(_signedIn.App);
            quotationDetails.ApplicationLinesTabViewModel.ApplicationLineViewModels.Single().QuantityToReceive = "1";
            quotationDetails.PostCommand.Execute();
            // Going back twice returns from the application's details to the vendor list.
            await goBack();
            await goBack();

            vendors.VendorViewModels.Single(x => x.Entity.No == "V0001").NavigateToDetailsCommand.Execute();
            var applications = Screen.Shows<ApplicationsPageViewModel>(_signedIn.App);
            applications.ApplicationViewModels.Single(x => x.Entity.No == "A0001").NavigateToDetailsCommand.Execute();
            var details = Screen.Shows<ApplicationDetailsTabbedPageViewModel>(_signedIn.App);
            var line = details.ApplicationLinesTabViewModel.ApplicationLineViewModels.Single();
            // A quantity of 4 is entered and the line is selected before an extra receipt is added
            // to it.
            line.QuantityToReceive = "4";
            details.ApplicationLinesTabViewModel.SelectedViewModel = line;
            details.ApplicationLinesTabViewModel.AddCommand.Execute();
            var extraReceipt = Screen.Shows<ExtraReceiptCreationPopupPageViewModel>(_signedIn.App);
            (extraReceipt.ExtraReceipt.Description, extraReceipt.ExtraReceipt.Quantity, extraReceipt.ExtraReceipt.UnitOfMeasure) = ("Extra crane day", 1, "DAY");
            extraReceipt.AddCommand.Execute();
            Screen.Shows<ApplicationDetailsTabbedPageViewModel>(_signedIn.App).PostCommand.Execute();
            await flushQueues();

            // The applications of the project are read from their own backend endpoint.
            var backend = await _http.GetStringAsync($"{_signedIn.Url}api/v1/companies/Q1JPTlVT/applications/UDEwMDE");
            Assert.Contains("\"QuantityReceived\":4", backend);
            Assert.Contains("Extra crane day", backend);
            // A0001 and A0003 must both be Released after their posts.
            Assert.Equal(ApplicationStatusType.Released, _signedIn.Resolve<IApplicationRepository>().Get(x => x.No == "A0001").Status);
            Assert.Equal(ApplicationStatusType.Released, _signedIn.Resolve<IApplicationRepository>().Get(x => x.No == "A0003").Status);

            await goBack();
            // Add on the applications page opens the purchase orders, and the new application is
            // created from the lines of PO1001.
            Screen.Shows<ApplicationsPageViewModel>(_signedIn.App).AddCommand.Execute();
            Screen.Shows<PurchaseOrdersPageViewModel>(_signedIn.App).PurchaseOrderViewModels.Single(x => x.Entity.No == "PO1001").NavigateToDetailsCommand.Execute();
            Screen.Shows<PurchaseLinesPageViewModel>(_signedIn.App).CreateApplicationCommand.Execute();
            await flushQueues();
            // The new application is the one on PO1001 other than A0001; Single throws if there is
            // not exactly one.
            var created = _signedIn.Resolve<IApplicationRepository>().FindSet(x => x.PurchaseOrderNo == "PO1001").Single(x => x.No != "A0001");
            Assert.Equal("Crane hire", _signedIn.Resolve<IApplicationLineRepository>().Get(x => x.ApplicationId == created.SystemId).Description);
        }

        [Fact]
        public async Task AGetOrderMadeForAVendorGetsItsLinesButNoneWithoutQuantityAndIsPostedAndNumbered()
        {
            openTile("P1001", "GetOrdersPage");
            var getOrders = Screen.Shows<GetOrdersPageViewModel>(_signedIn.App);
            // The list is refreshed and must show the posted get order G00001 before a new order
            // is added.
            getOrders.RefreshService.RefreshCommand.Execute();
            Screen.WaitUntil(() => getOrders.GetOrderViewModels.Any(x => x.Entity.No == "G00001"), "the posted get order");
            getOrders.AddCommand.Execute();
            var vendors = Screen.Shows<VendorPickerPopupPageViewModel>(_signedIn.App);
            Screen.WaitUntil(() => vendors.ItemPickerItems.Count == 2, "the vendors");
            // Picking vendor V0002 creates the new get order, which is then opened.
            vendors.SelectedItem = vendors.ItemPickerItems.Single(x => x.Code == "V0002");
            Screen.WaitUntil(() => getOrders.GetOrderViewModels.Any(x => x.Entity.VendorNo == "V0002"), "the new get order");
            getOrders.GetOrderViewModels.Single(x => x.Entity.VendorNo == "V0002").NavigateToDetailsCommand.Execute();
            var details = Screen.Shows<GetOrderDetailsTabbedPageViewModel>(_signedIn.App);
            // Three lines are tried, the first without a quantity; only the two with a quantity
            // may be kept.
            foreach (var (costObject, quantity) in new[] { ("SCAFFOLD", (decimal?)null), ("SCAFFOLD", 3m), ("CRANE", 1m) })
            {
                details.GetOrderLinesTabViewModel.AddCommand.Execute();
                var creation = Screen.Shows<GetOrderLineCreationPopupPageViewModel>(_signedIn.App);
                creation.GetOrderLineViewModel.CostTypeIndex = (int)CostTypeType.Plant;
                creation.GetOrderLineViewModel.PickCostObjectCommand.Execute();
                var costObjects = Screen.Shows<CostObjectPickerPopupPageViewModel>(_signedIn.App);
                Screen.WaitUntil(() => costObjects.ItemPickerItems.Any(), "the cost objects");
                costObjects.SelectedItem = costObjects.ItemPickerItems.Single(x => x.Code == costObject);
                Screen.Shows<GetOrderLineCreationPopupPageViewModel>(_signedIn.App);
                creation.GetOrderLineViewModel.Entity.Quantity = quantity;
                creation.GetOrderLineViewModel.PriceInCurrency = "100";
                creation.CreateCommand.Execute();
                Thread.Sleep(300);
                // When the quantity is null, the creation popup is left by going back before the
                // details page is expected.
                if (quantity == null)
                {
                    await goBack();
                }

                Screen.Shows<GetOrderDetailsTabbedPageViewModel>(_signedIn.App);
            }

            var getOrderId = details.GetOrderViewModel.Entity.SystemId;
            // The stored quantities must be exactly 3 and 1, sorted descending for the comparison.
            Assert.Equal(new decimal?[] { 3, 1 }, _signedIn.Resolve<IGetOrderLineRepository>().FindSet(x => x.GetOrderId == getOrderId).Select(x => x.Quantity).OrderByDescending(x => x));
            details.PostCommand.Execute();
            await goBack();
            // Another order is opened while the flush runs, and its title must end with its own
            // number G00001.
            getOrders.GetOrderViewModels.Single(x => x.Entity.No == "G00001").NavigateToDetailsCommand.Execute();
            var other = Screen.Shows<GetOrderDetailsTabbedPageViewModel>(_signedIn.App);
            await flushQueues();
            Assert.EndsWith("G00001", other.Title);

            var posted = _signedIn.Resolve<IGetOrderRepository>().GetById(getOrderId);
            Assert.Equal(GetOrderStatusType.Posted, posted.Status);
            // The new order's number must appear in the get orders JSON, and the post must have
            // given it a purchase order number.
            Assert.Contains($"\"No\":\"{posted.No}\",\"OrderDate\"", await _http.GetStringAsync($"{_signedIn.Url}api/v1/companies/Q1JPTlVT/getorders/UDEwMDE"));
            Assert.False(string.IsNullOrEmpty(posted.PurchaseOrderNo));
        }

        [Fact]
        public async Task ASettlementLineTheBackendCannotApplyComesBackAsAProcessingErrorThatIsListedAndResolved()
        {
            var project = _signedIn.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1003");
            await _signedIn.Resolve<IAppMainReplicator>().PullProjectAsync(project);
            // Plot 12 of P1003 receives a line with a new random quantity id.
            var plot = _signedIn.Resolve<IPlotRepository>().Get(x => x.ProjectId == project.SystemId && x.No == "12");
            var lineId = Guid.NewGuid();
            // BaseLineId is set to the line's own SystemId.
            var withdrawnQuantity = new SettlementLine { SystemId = lineId, BaseLineId = lineId, ProjectId = project.SystemId, PlotId = plot.SystemId, SettlementQuantityId = Guid.NewGuid(), Description = "Withdrawn quantity", RecordingDate = DateTime.Today, RecordingQuantity = 2 };
            _signedIn.Resolve<ISettlementLineRepository>().Insert(withdrawnQuantity, InsertOptions.CreateOffline);
            _signedIn.Resolve<IAppMainReplicator>().PostProject(project.SystemId);
            await flushQueues();

            var menu = (MainPageViewModel)_signedIn.App.MainPage.BindingContext;
            // The second menu item's command is run with its own parameter to open the settings
            // page.
            menu.MenuItems.ElementAt(1).Command.Execute(menu.MenuItems.ElementAt(1).CommandParameter);
            var errors = Screen.Shows<TorvalixAppSettingsPageViewModel>(_signedIn.App).ProcessingErrorsTabViewModel;
            // OnNavigatedTo is called directly with empty parameters so the errors tab loads its
            // list.
            errors.OnNavigatedTo(new Prism.Navigation.NavigationParameters());
            // Exactly one processing error must be listed, and its message must name the line's
            // description.
            Assert.Contains("Withdrawn quantity", Assert.Single(errors.ProcessingErrorViewModels).Entity.Message);
            errors.ProcessingErrorViewModels[0].NavigateToDetailsCommand.Execute();
            Screen.Shows<ProcessingErrorDetailsPageViewModel>(_signedIn.App).ResolveCommand.Execute();

            // Resolving the error must delete the local line and leave no processing error behind.
            Assert.False(_signedIn.Resolve<ISettlementLineRepository>().Exists(x => x.SystemId == lineId));
            Assert.Empty(_signedIn.Resolve<IProcessingErrorRepository>().FindAll());
        }
    }
}
