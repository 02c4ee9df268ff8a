/*
 * Builds a container over a new SQLite file for each test and resolves repositories and business
 * logic from it. The four tests cover checklist lines shown or hidden by another line's value, an
 * issue linked to a delivery and how it blocks signing, the text of a project's plot filter, and
 * the checks of a get order line. Registrations are found by reflection, so a repository or
 * service is resolvable only if it follows the "I" plus class name rule in createContainer.
 */
using Prism.Events;
using Prism.Ioc;
using Prism.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Sqlite;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.BusinessLogic.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Repository.CascadingDeleters;
using Veldatix.Torvalix.App.Repository.Repositories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class TorvalixRulesTests
    {
        /// <summary>The repositories and business logic on a new SQLite file, joined as the registrar joins them: each class under the interface named after it.</summary>
        private static ContainerExtension createContainer()
        {
            // The tables are created before any repository is registered or used.
            var storage = TestStorage.Create(new AppModel());
            storage.InitializeStorage();

            var container = new ContainerExtension();
            // The four types are only anchors for their assemblies. From those assemblies, only
            // concrete exported classes that are not open generic types are considered.
            foreach (var type in new[] { typeof(ProjectRepository), typeof(LinkHelper), typeof(DocumentLinkRepository), typeof(Veldatix.Torvalix.App.Service.Other.PlotFilterService) }
                         .SelectMany(x => x.Assembly.GetExportedTypes()).Where(x => x.IsClass && !x.IsAbstract && !x.IsGenericTypeDefinition))
            {
                // Only an interface named exactly "I" plus the class name is used, so
                // ProjectRepository goes under IProjectRepository. A class without such an
                // interface is not registered, and its other interfaces are ignored.
                foreach (var service in type.GetInterfaces().Where(x => x.Name == "I" + type.Name))
                {
                    // As singletons, every Resolve within one test shares one instance of each
                    // class.
                    container.RegisterSingleton(service, type);
                }
            }

            container.RegisterInstance(typeof(ISqliteStorage), storage);
            container.RegisterInstance(typeof(IDatabaseNamesService), TestStorage.Names);
            container.RegisterSingleton(typeof(IDeviceService), typeof(DeviceService));
            // The deleters do not follow the naming rule, so they are registered by hand. The open
            // generic one covers every document parent type.
            container.RegisterSingleton(typeof(IChildrenDeleter<Issue>), typeof(IssueDeleter));
            container.RegisterSingleton(typeof(IChildrenDeleter<GetOrder>), typeof(GetOrderDeleter));
            container.RegisterSingleton(typeof(IDocumentParentDeleter<>), typeof(DocumentParentDeleter<>));
            container.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            return container;
        }

        [Fact]
        public void AChecklistLineIsShownOrHiddenWhenTheLineItDependsOnMeetsItsCondition()
        {
            var container = createContainer();
            var lineRepository = container.Resolve<IChecklistCopyLineRepository>();
            var checklistCopyId = Guid.NewGuid();
            var measured = new ChecklistCopyLine { SystemId = Guid.NewGuid(), ChecklistCopyId = checklistCopyId, LineNo = 1, FieldType = ChecklistFieldType.Numeric };
            lineRepository.Insert(measured);
            foreach (var (lineNo, effect) in new[] { (2, DependencyEffectType.ShowLine), (3, DependencyEffectType.HideLine) })
            {
                var line = new ChecklistCopyLine { SystemId = Guid.NewGuid(), ChecklistCopyId = checklistCopyId, LineNo = lineNo, DependencyEffect = effect };
                lineRepository.Insert(line);
                container.Resolve<IChecklistCopyLineDependencyRepository>().Insert(new ChecklistCopyLineDependency
                {
                    SystemId = Guid.NewGuid(), ChecklistCopyLineId = line.SystemId, DependingOnId = measured.SystemId,
                    DependencyConditionOperator = ">", DependencyConditionNumeric2 = 5
                });
            }

            var dependencyMgt = container.Resolve<IChecklistDependencyMgt>();
            // Init takes all lines of this checklist copy, including the line they depend on.
            dependencyMgt.Init(lineRepository.FindSet(x => x.ChecklistCopyId == checklistCopyId).ToList());
            var lines = dependencyMgt.GetInitalized().ToDictionary(x => x.LineNo);
            Assert.Equal((true, false, true), (lines[1].IsVisible, lines[2].IsVisible, lines[3].IsVisible));

            // 10 is greater than 5, so the condition is now met.
            lines[1].NumericValue = 10;
            dependencyMgt.UpdateMeetsDependencyConditions(lines[1]);
            dependencyMgt.UpdateVisibilities(false);
            Assert.Equal((true, true, false), (lines[1].IsVisible, lines[2].IsVisible, lines[3].IsVisible));
        }

        [Fact]
        public void AnIssueOfADeliveryHangsUnderItsPlotAndProjectAndKeepsTheDeliveryFromBeingSignedUntilFinished()
        {
            var container = createContainer();
            var project = new Project { SystemId = Guid.NewGuid(), No = "P1" };
            var plot = new Plot { SystemId = Guid.NewGuid(), ProjectId = project.SystemId, No = "1" };
            var delivery = new Delivery { SystemId = Guid.NewGuid(), ProjectId = project.SystemId, PlotId = plot.SystemId };
            // The issue holds only its project id. Its tie to the delivery comes only from the
            // link added below.
            var issue = new Issue { SystemId = Guid.NewGuid(), ProjectId = project.SystemId, Status = IssueStatusType.Open };
            container.Resolve<IProjectRepository>().Insert(project);
            container.Resolve<IPlotRepository>().Insert(plot);
            container.Resolve<IDeliveryRepository>().Insert(delivery);
            var issueRepository = container.Resolve<IIssueRepository>();
            issueRepository.Insert(issue);
            // The link to the delivery is what puts the issue under the plot, since the delivery
            // carries the PlotId.
            container.Resolve<IIssueLinkRepository>().AddLink(issue.SystemId, LinkedToType.Delivery, delivery.SystemId);
            var linkHelper = container.Resolve<ILinkHelper>();
            var deliveryStatusMgt = container.Resolve<IDeliveryStatusMgt>();

            Assert.Equal(project.SystemId, linkHelper.TryGetProjectIdLinkedToIssue(issue.SystemId));
            // The issue counts as a descendant of a delivery through its link, while the plot,
            // which holds the delivery, does not.
            Assert.True(linkHelper.IsDescendantOfDelivery(new LinkedTo(LinkedToType.Issue, issue.SystemId)));
            Assert.False(linkHelper.IsDescendantOfDelivery(new LinkedTo(LinkedToType.Plot, plot.SystemId)));
            // With true the issue under the plot's delivery is found. With false the same plot
            // gives no issue.
            Assert.Equal(new[] { issue.SystemId }, linkHelper.GetDeepEntityIdsByType<Issue>(plot, true));
            Assert.Empty(linkHelper.GetDeepEntityIdsByType<Issue>(plot, false));
            Assert.False(deliveryStatusMgt.AreAllIssuesFinished(delivery));

            // The status is changed on a freshly read copy and written back through Modify, so the
            // check below sees the stored value.
            var stored = issueRepository.GetById(issue.SystemId);
            stored.Status = IssueStatusType.Finished;
            issueRepository.Modify(stored);
            Assert.True(deliveryStatusMgt.AreAllIssuesFinished(delivery));

            // This removes the issue itself, not only its link. The repository ends up empty and
            // the project lookup then gives null.
            container.Resolve<IIssueLinkRepository>().DeleteLinkedIssues(LinkedToType.Delivery, delivery.SystemId);
            Assert.Empty(issueRepository.FindAll());
            Assert.Null(linkHelper.TryGetProjectIdLinkedToIssue(issue.SystemId));
        }

        [Fact]
        public void ThePlotFilterTextNamesTheHouseModelsAndBlocksOfTheProjectsFilter()
        {
            var container = createContainer();
            var houseModel = new HouseModel { SystemId = Guid.NewGuid(), Description = "Villa" };
            var plot = new Plot { SystemId = Guid.NewGuid(), BlockNo = "B2" };
            container.Resolve<IHouseModelRepository>().Insert(houseModel);
            container.Resolve<IPlotRepository>().Insert(plot);
            var filterService = container.Resolve<IPlotFilterService>();
            // The project is never inserted, so the filter is read from this object alone.
            var project = new Project { SystemId = Guid.NewGuid() };

            // A project with no filter set gives false as the first item.
            Assert.False(filterService.GetFilterTextFromUserSetting(new UserSettings(), project).Item1);

            project.SetPlotFilterHouseModels(new List<Guid> { houseModel.SystemId.Value });
            // The block filter is given the plot's id, not its block number. The text still shows
            // the block number B2.
            project.SetPlotFilterBlockNos(new List<Guid> { plot.SystemId.Value });
            var (isFilter, text) = filterService.GetFilterTextFromUserSetting(new UserSettings(), project);
            Assert.True(isFilter);
            // Names come out in lower case, house models before blocks, joined by a comma and a
            // space, for example "Villa" and "B2" give ": villa, b2".
            Assert.EndsWith(": villa, b2", text);
        }

        [Fact]
        public void AGetOrderLineWithoutQuantityIsRefusedAndOneWithoutPriceOnlyWarned()
        {
            // The validator is made directly, not resolved from the container, and one instance is
            // reused. Each IsCheckOk is read right after the Execute before it.
            var validator = new Veldatix.Torvalix.App.BusinessLogic.Validators.GetOrderLineValidator();

            validator.Execute(new GetOrderLine { CostObject = "CRANE", Price = 100 });
            // A line without a quantity fails the error check.
            Assert.False(validator.IsCheckOk(Veldatix.Base.App.Interface.Enums.ValidationResultType.Error));

            validator.Execute(new GetOrderLine { CostObject = "CRANE", Quantity = 2 });
            // A line without a price passes the error check but fails the warning check.
            Assert.Equal((true, false), (validator.IsCheckOk(Veldatix.Base.App.Interface.Enums.ValidationResultType.Error),
                validator.IsCheckOk(Veldatix.Base.App.Interface.Enums.ValidationResultType.Warning)));

            validator.Execute(new GetOrderLine { CostObject = "CRANE", Quantity = 2, Price = 100 });
            // With both quantity and price set, the warning check passes as well.
            Assert.True(validator.IsCheckOk(Veldatix.Base.App.Interface.Enums.ValidationResultType.Warning));
        }
    }
}
