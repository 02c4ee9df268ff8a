using System.Net;
using System.Net.Sockets;
using Prism.Ioc;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Droid.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class SignInAndProjectsTests
    {
        private static int freePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task TheUserSignsInAtTheServerItFindsAndRefreshesTheProjectsOfTheUsersCompanyAndOneProjectsPlotsAndSendsACommentOnAPlotAndAGetOrderAndAnApplicationAndADocument()
        {
            var port = freePort();
            await using var backend = Veldatix.Torvalix.Backend.Backend.Start(port, Path.Combine(AppContext.BaseDirectory, "example-data.json"));
            var app = new App(new PlatformInitializer(Directory.CreateTempSubdirectory().FullName));
            var authorizationService = app.Container.Resolve<IAuthorizationService>();

            await authorizationService.UpdateEndpoints($"http://127.0.0.1:{port}/");
            Assert.Equal(IdentityProviderType.IdentityServer4, app.Container.Resolve<IAppConfigRepository>().Get().IdentityProviderType);
            Assert.False(await authorizationService.LoginIdentityServer4("anna", "wrong"));
            Assert.True(await authorizationService.LoginIdentityServer4("anna", "anna-example"));
            Assert.Equal("CRONUS", app.Container.Resolve<IAppConfigRepository>().Get().ResourceCompany);

            await app.Container.Resolve<IAppMainReplicator>().PullProjectsAsync();

            Assert.Equal(new[] { "P1001", "P1002" }, app.Container.Resolve<IProjectRepository>().FindAll().Select(x => x.No).OrderBy(x => x));

            var harbourHouses = app.Container.Resolve<IProjectRepository>().FindAll().Single(x => x.No == "P1001");
            await app.Container.Resolve<IAppMainReplicator>().PullProjectAsync(harbourHouses);
            Assert.Equal(new[] { "1", "2" }, app.Container.Resolve<IPlotRepository>().FindSet(x => x.ProjectId == harbourHouses.SystemId).Select(x => x.No).OrderBy(x => x));
            Assert.Empty(app.Container.Resolve<IElementRepository>().FindSet(x => x.ProjectId == harbourHouses.SystemId));

            var plot = app.Container.Resolve<IPlotRepository>().FindSet(x => x.ProjectId == harbourHouses.SystemId && x.No == "1").Single();
            var comments = app.Container.Resolve<IPlotCommentRepository>();
            var comment = new PlotComment { PlotId = plot.SystemId, CorrelationId = Guid.NewGuid(), Comment = "Window cracked", CreationDate = DateTime.Now };
            comments.Insert(comment, InsertOptions.InsertWithReplication);
            app.Container.Resolve<IAppMainReplicator>().PostProject(harbourHouses.SystemId);
            await app.Container.Resolve<IHighPrioMessageQueue>().FlushQueue();

            Assert.Equal(ModificationStatus.None, comments.Get(x => x.CorrelationId == comment.CorrelationId).ModificationStatus);
            using var http = new HttpClient();
            Assert.Contains("Window cracked", await http.GetStringAsync($"http://127.0.0.1:{port}/api/v1/companies/Q1JPTlVT/projects/UDEwMDE"));

            var settlementLines = app.Container.Resolve<ISettlementLineRepository>();
            var settlementLine = new SettlementLine { SystemId = Guid.NewGuid(), ProjectId = harbourHouses.SystemId, PlotId = plot.SystemId, BaseLineId = Guid.NewGuid(), RecordingQuantity = 3 };
            settlementLines.Insert(settlementLine, InsertOptions.KeepKeyFields);
            app.Container.Resolve<IAppMainReplicator>().PostProject(harbourHouses.SystemId);
            await app.Container.Resolve<IHighPrioMessageQueue>().FlushQueue();
            Assert.Equal(10000, settlementLines.GetById(settlementLine.SystemId).LineNo);

            var getOrders = app.Container.Resolve<IGetOrderRepository>();
            var getOrder = new GetOrder { SystemId = Guid.NewGuid(), ProjectId = harbourHouses.SystemId, OrderDate = DateTime.Today, Status = GetOrderStatusType.Submitted, VendorNo = "V0001" };
            getOrders.Insert(getOrder, InsertOptions.KeepKeyFields);
            app.Container.Resolve<IGetOrderLineRepository>().Insert(new GetOrderLine { SystemId = Guid.NewGuid(), ProjectId = harbourHouses.SystemId, GetOrderId = getOrder.SystemId, Description = "Crane day", Quantity = 2 }, InsertOptions.KeepKeyFields);
            app.Container.Resolve<IAppMainReplicator>().PostGetOrder(getOrder.SystemId);
            await app.Container.Resolve<INormalPrioMessageQueue>().FlushQueue();

            var posted = getOrders.GetById(getOrder.SystemId);
            Assert.Equal(("G00001", "PO00001", GetOrderStatusType.Released), (posted.No, posted.PurchaseOrderNo, posted.Status));

            await app.Container.Resolve<IAppMainReplicator>().PullApplicationsAsync(harbourHouses);
            var applications = app.Container.Resolve<IApplicationRepository>();
            var application = applications.FindAll().Single();
            var applicationLines = app.Container.Resolve<IApplicationLineRepository>();
            var line = applicationLines.FindAll().Single();
            line.QuantityToReceive = 4;
            line.ModificationStatus = ModificationStatus.Modified;
            applicationLines.Modify(line);
            application.Status = ApplicationStatusType.InReview;
            applications.Modify(application);
            app.Container.Resolve<IAppMainReplicator>().PostApplication(application.SystemId);
            await app.Container.Resolve<INormalPrioMessageQueue>().FlushQueue();

            Assert.Equal(ApplicationStatusType.Posted, applications.GetById(application.SystemId).Status);
            Assert.Contains("\"QuantityReceived\":4", await http.GetStringAsync($"http://127.0.0.1:{port}/api/v1/companies/Q1JPTlVT/applications/UDEwMDE"));

            app.Container.Resolve<IAppMainReplicator>().AddExtraReceipt(new ExtraReceipt { ProjectId = harbourHouses.SystemId, ApplicationLineId = line.SystemId, Description = "Extra crane day", Quantity = 1, UnitOfMeasure = "DAY" });
            await app.Container.Resolve<INormalPrioMessageQueue>().FlushQueue();
            Assert.Contains(applicationLines.FindSet(x => x.ApplicationId == application.SystemId), x => x.Description == "Extra crane day");

            var purchaseOrder = app.Container.Resolve<IPurchaseOrderRepository>().FindAll().Single();
            app.Container.Resolve<IAppMainReplicator>().CreateApplication(purchaseOrder.SystemId);
            await app.Container.Resolve<INormalPrioMessageQueue>().FlushQueue();
            var created = applications.FindSet(x => x.PurchaseOrderNo == "PO1001").Single();
            Assert.Equal("Crane hire", applicationLines.FindSet(x => x.ApplicationId == created.SystemId).Single().Description);

            var report = Path.Combine(Directory.CreateTempSubdirectory().FullName, "report.pdf");
            File.WriteAllText(report, "%PDF-1.4 delivery report");
            Xamarin.Essentials.FilePicker.FileToPick = report;
            var document = await app.Container.Resolve<IPhotoService>().AttachFile(Veldatix.Torvalix.App.Model.Enums.DocumentParentType.Plot, plot.SystemId);
            app.Container.Resolve<IAppMainReplicator>().PostProject(harbourHouses.SystemId);
            await app.Container.Resolve<INormalPrioMessageQueue>().FlushQueue();

            var sent = app.Container.Resolve<ITorvalixDocumentRepository>().GetById(document.SystemId);
            Assert.Equal("D00001", sent.DocumentNo);
            Assert.Equal("%PDF-1.4 delivery report", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(await http.GetStringAsync($"http://127.0.0.1:{port}/api/v1/documents/RDAwMDAx/contents"))));
        }
    }
}
