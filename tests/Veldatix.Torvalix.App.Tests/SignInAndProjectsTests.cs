using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Prism.Ioc;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Droid.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.Shared.Model.Enums;
using Xamarin.Forms;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    /// <summary>The app signed in as anna at the backend stand-in, with the projects and the plots of P1001 refreshed.</summary>
    public class SignedInApp : IAsyncLifetime
    {
        private WebApplication _backend;

        public App App { get; private set; }

        public string Url { get; private set; }

        public Project HarbourHouses { get; private set; }

        public Plot Plot { get; private set; }

        public T Resolve<T>() => App.Container.Resolve<T>();

        public async Task InitializeAsync()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _backend = Veldatix.Torvalix.Backend.Backend.Start(port, Path.Combine(AppContext.BaseDirectory, "example-data.json"));
            App = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));

            await Resolve<IAuthorizationService>().UpdateEndpoints(Url);
            await Resolve<IAuthorizationService>().LoginIdentityServer4("anna", "anna-example");
            await Resolve<IAppMainReplicator>().PullProjectsAsync();
            HarbourHouses = Resolve<IProjectRepository>().FindAll().SingleOrDefault(x => x.No == "P1001");
            if (HarbourHouses != null)
            {
                await Resolve<IAppMainReplicator>().PullProjectAsync(HarbourHouses);
                Plot = Resolve<IPlotRepository>().FindSet(x => x.ProjectId == HarbourHouses.SystemId && x.No == "1").SingleOrDefault();
            }
        }

        public async Task DisposeAsync() => await _backend.DisposeAsync();
    }

    public class SignInAndProjectsTests : IClassFixture<SignedInApp>
    {
        private readonly SignedInApp _signedIn;
        private readonly HttpClient _http = new HttpClient();

        public SignInAndProjectsTests(SignedInApp signedIn)
        {
            _signedIn = signedIn;
        }

        private async Task postProject(bool highPriority)
        {
            _signedIn.Resolve<IAppMainReplicator>().PostProject(_signedIn.HarbourHouses.SystemId);
            await (highPriority ? (IMessageQueue)_signedIn.Resolve<IHighPrioMessageQueue>() : _signedIn.Resolve<INormalPrioMessageQueue>()).FlushQueue();
        }

        [Fact]
        public async Task TheUserSignsInAtTheIdentityServerTheServerUrlLeadsToAndARefreshListsTheProjectsOfTheUsersCompany()
        {
            var config = _signedIn.Resolve<IAppConfigRepository>().Get();

            Assert.Equal((IdentityProviderType.IdentityServer4, "CRONUS", "R0001"), (config.IdentityProviderType, config.ResourceCompany, config.ResourceNo));
            Assert.False(await _signedIn.Resolve<IAuthorizationService>().LoginIdentityServer4("anna", "wrong"));
            Assert.Equal(new[] { "P1001", "P1002", "P1003" }, _signedIn.Resolve<IProjectRepository>().FindAll().Select(x => x.No).OrderBy(x => x));
        }

        /// <summary>Taps the Projects menu item, the project and the tile, as a user does.</summary>
        private void openTile(string projectNo, string tile)
        {
            var menuItem = ((MainPageViewModel)_signedIn.App.MainPage.BindingContext).MenuItems.First();
            menuItem.Command.Execute(menuItem.CommandParameter);
            Screen.Shows<ProjectsPageViewModel>(_signedIn.App).ProjectViewModels.Single(x => x.Entity.No == projectNo).NavigateToDetailsCommand.Execute();
            var feature = Screen.Shows<ProjectLandingPageViewModel>(_signedIn.App).ProjectFeatures.Single(x => x.CommandParameter == tile);
            feature.Command.Execute(feature.CommandParameter);
        }

        private object[] tabViewModels() => ((TabbedPage)Screen.Top(_signedIn.App)).Children.Select(x => x.BindingContext).ToArray();

        [Fact]
        public void APlotTappedInItsProjectOpensWithATabForEachOfItsPartsEachWithItsOwnViewModel()
        {
            openTile("P1001", "PlotsPage");
            Screen.Shows<PlotsPageViewModel>(_signedIn.App).PlotViewModelGroups.SelectMany(x => x).Single(x => x.Entity.No == "1").NavigateToDetailsCommand.Execute();

            var plotDetails = Screen.Shows<PlotDetailsTabbedPageViewModel>(_signedIn.App);
            Assert.Equal(new object[] { plotDetails.PlotDocumentsTabViewModel, plotDetails.PlotCommentsTabViewModel, plotDetails.ChecklistCopiesTabViewModel, plotDetails.IssuesTabViewModel },
                tabViewModels());
        }

        [Fact]
        public void TheIssuesTileListsTheProjectsIssuesOnANewDevice()
        {
            openTile("P1001", "IssuesPage");

            var issues = Screen.Shows<IssuesTabbedPageViewModel>(_signedIn.App);
            Assert.Equal(new object[] { issues.IssuesTabViewModel, issues.IssueDrawingsTabViewModel }, tabViewModels());
            Assert.Equal("I0001", Assert.Single(issues.IssuesTabViewModel.IssueViewModels).Entity.No);
        }

        [Fact]
        public void RefreshingAProjectBringsItsPlotsAndNothingOfAnotherProject()
        {
            Assert.Equal(new[] { "1", "2" }, _signedIn.Resolve<IPlotRepository>().FindSet(x => x.ProjectId == _signedIn.HarbourHouses.SystemId).Select(x => x.No).OrderBy(x => x));
            Assert.Empty(_signedIn.Resolve<IElementRepository>().FindSet(x => x.ProjectId == _signedIn.HarbourHouses.SystemId));
        }

        [Fact]
        public async Task ACommentOnAPlotIsSentAndThenNoLongerWaitsToBeSent()
        {
            var comments = _signedIn.Resolve<IPlotCommentRepository>();
            var comment = new PlotComment { PlotId = _signedIn.Plot.SystemId, CorrelationId = Guid.NewGuid(), Comment = "Window cracked", CreationDate = DateTime.Now };
            comments.Insert(comment, InsertOptions.InsertWithReplication);

            await postProject(true);

            Assert.Equal(ModificationStatus.None, comments.Get(x => x.CorrelationId == comment.CorrelationId).ModificationStatus);
            Assert.Contains("Window cracked", await _http.GetStringAsync($"{_signedIn.Url}api/v1/companies/Q1JPTlVT/projects/UDEwMDE"));
        }

        [Fact]
        public async Task ANewSettlementLineIsSentAndGetsItsLineNumber()
        {
            var settlementLines = _signedIn.Resolve<ISettlementLineRepository>();
            var settlementLine = new SettlementLine { SystemId = Guid.NewGuid(), ProjectId = _signedIn.HarbourHouses.SystemId, PlotId = _signedIn.Plot.SystemId, BaseLineId = Guid.NewGuid(), RecordingQuantity = 3 };
            settlementLines.Insert(settlementLine, InsertOptions.KeepKeyFields);

            await postProject(true);

            Assert.Equal(10000, settlementLines.GetById(settlementLine.SystemId).LineNo);
        }

        [Fact]
        public async Task ASubmittedGetOrderIsSentAndGetsItsNumbersAndIsReleased()
        {
            var getOrders = _signedIn.Resolve<IGetOrderRepository>();
            var getOrder = new GetOrder { SystemId = Guid.NewGuid(), ProjectId = _signedIn.HarbourHouses.SystemId, OrderDate = DateTime.Today, Status = GetOrderStatusType.Submitted, VendorNo = "V0001" };
            getOrders.Insert(getOrder, InsertOptions.KeepKeyFields);
            _signedIn.Resolve<IGetOrderLineRepository>().Insert(new GetOrderLine { SystemId = Guid.NewGuid(), ProjectId = _signedIn.HarbourHouses.SystemId, GetOrderId = getOrder.SystemId, Description = "Crane day", Quantity = 2 }, InsertOptions.KeepKeyFields);

            _signedIn.Resolve<IAppMainReplicator>().PostGetOrder(getOrder.SystemId);
            await _signedIn.Resolve<INormalPrioMessageQueue>().FlushQueue();

            var posted = getOrders.GetById(getOrder.SystemId);
            Assert.Equal(("G00001", "PO00001", GetOrderStatusType.Released), (posted.No, posted.PurchaseOrderNo, posted.Status));
        }

        [Fact]
        public async Task AnApplicationInReviewIsPostedGetsAnExtraReceiptAndAPurchaseOrderMakesANewOne()
        {
            var replicator = _signedIn.Resolve<IAppMainReplicator>();
            var queue = _signedIn.Resolve<INormalPrioMessageQueue>();
            await replicator.PullApplicationsAsync(_signedIn.HarbourHouses);
            var applications = _signedIn.Resolve<IApplicationRepository>();
            var applicationLines = _signedIn.Resolve<IApplicationLineRepository>();
            var application = applications.FindAll().Single();
            var line = applicationLines.FindAll().Single();
            line.QuantityToReceive = 4;
            line.ModificationStatus = ModificationStatus.Modified;
            applicationLines.Modify(line);
            application.Status = ApplicationStatusType.InReview;
            applications.Modify(application);

            replicator.PostApplication(application.SystemId);
            await queue.FlushQueue();
            Assert.Equal(ApplicationStatusType.Posted, applications.GetById(application.SystemId).Status);
            Assert.Contains("\"QuantityReceived\":4", await _http.GetStringAsync($"{_signedIn.Url}api/v1/companies/Q1JPTlVT/applications/UDEwMDE"));

            replicator.AddExtraReceipt(new ExtraReceipt { ProjectId = _signedIn.HarbourHouses.SystemId, ApplicationLineId = line.SystemId, Description = "Extra crane day", Quantity = 1, UnitOfMeasure = "DAY" });
            await queue.FlushQueue();
            Assert.Contains(applicationLines.FindSet(x => x.ApplicationId == application.SystemId), x => x.Description == "Extra crane day");

            replicator.CreateApplication(_signedIn.Resolve<IPurchaseOrderRepository>().FindAll().Single().SystemId);
            await queue.FlushQueue();
            var created = applications.FindSet(x => x.PurchaseOrderNo == "PO1001").Single();
            Assert.Equal("Crane hire", applicationLines.FindSet(x => x.ApplicationId == created.SystemId).Single().Description);
        }

        [Fact]
        public async Task AFileAttachedToAPlotIsSentWithItsContentAndGetsADocumentNumber()
        {
            var report = Path.Combine(Directory.CreateTempSubdirectory().FullName, "report.pdf");
            File.WriteAllText(report, "%PDF-1.4 delivery report");
            Xamarin.Essentials.FilePicker.FileToPick = report;
            var document = await _signedIn.Resolve<IPhotoService>().AttachFile(Veldatix.Torvalix.App.Model.Enums.DocumentParentType.Plot, _signedIn.Plot.SystemId);

            await postProject(false);

            Assert.Equal("D00001", _signedIn.Resolve<ITorvalixDocumentRepository>().GetById(document.SystemId).DocumentNo);
            Assert.Equal("%PDF-1.4 delivery report", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(await _http.GetStringAsync($"{_signedIn.Url}api/v1/documents/RDAwMDAx/contents"))));
        }
    }
}
