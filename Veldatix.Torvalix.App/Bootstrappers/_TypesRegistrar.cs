/*
 * Fills the app's dependency-injection container, building on the base registrar's own
 * registrations. RegisterAppTypes is the single entry point: it registers most services,
 * replicators, view-model factories, validators and deleters explicitly, mostly as singletons and
 * a few as transients. Three private helpers instead scan the assembly of a marker type by
 * reflection and register communicators, data senders and repositories by naming rules.
 * Repositories also get a second mapping, so their base repository interface resolves to the same
 * registration. The helpers use the Container property and the RegisterSingleton overloads that
 * come from the base TypesRegistrar.
 */
using System;
using System.Linq;
using DryIoc;
using Veldatix.Base.App.Bootstrappers;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Veldatix.Base.App.Service.DataUpgrade;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Interfaces.PageViewModels;
using Veldatix.Base.Shared.Model.Constants;
using Veldatix.Base.Shared.Model.Features;
using Veldatix.Torvalix.App.BusinessLogic.Other;
using Veldatix.Torvalix.App.BusinessLogic.Validators;
using Veldatix.Torvalix.App.Communicator.Communicators;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Torvalix.App.Model;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Replicator;
using Veldatix.Torvalix.App.Replicator.DataSenders;
using Veldatix.Torvalix.App.Replicator.DocumentReplicators;
using Veldatix.Torvalix.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData;
using Veldatix.Torvalix.App.Repository.CascadingDeleters;
using Veldatix.Torvalix.App.Repository.Repositories;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.Service.DataUpgrade;
using Veldatix.Torvalix.App.UserControls;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Other;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.App.ViewModel.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.ViewModel.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Constants;
using Veldatix.Torvalix.Shared.Model.Features;
using Prism.DryIoc;
using Prism.Ioc;
using FeatureVersionsFactory = Veldatix.Torvalix.Shared.Model.Features.FeatureVersionsFactory;
using EmbeddedResourceManager = Veldatix.Torvalix.App.Service.Localization.EmbeddedResourceManager;
using EmbeddedResources = Veldatix.Torvalix.App.Service.Localization.EmbeddedResources;

namespace Veldatix.Torvalix.App.Bootstrappers
{
    /// <summary>
    /// Derives from the base app's TypesRegistrar and fills in the app-specific registrations
    /// through the RegisterAppTypes override, keeping the generic helpers and Container access of
    /// the base class.
    /// </summary>
    public class TypesRegistrar : Base.App.Bootstrappers.TypesRegistrar
    {
        /// <summary>
        /// The container registry is only handed on to the base constructor. Every later
        /// registration goes through that stored registry, so this class keeps no state of its own.
        /// </summary>
        public TypesRegistrar(IContainerRegistry container) : base(container)
        {
        }

        /// <summary>
        /// Registration order only matters where a mapping needs an earlier registration. Inside
        /// registerRepositories each mapping follows its own singleton registration. Everything
        /// else here is independent, because the container builds instances lazily when they are
        /// resolved.
        /// </summary>
        public override void RegisterAppTypes()
        {
            RegisterSingleton<IDatabaseNamesService, DatabaseNamesService>();
            // EmbeddedResourceManager and EmbeddedResources refer to the Torvalix localization
            // classes through the using aliases at the top. Both the Base and Torvalix
            // localization namespaces are imported, and without the aliases these names would be
            // ambiguous.
            RegisterSingleton<IResourceManager, EmbeddedResourceManager>();
            // IResources is transient, so each resolve creates a new EmbeddedResources, while the
            // resource manager it may depend on stays a single shared instance.
            RegisterTransient<IResources, EmbeddedResources>();
            RegisterSingleton<IBreadcrumbService, BreadcrumbService>();

            // All replicators are singletons, so every consumer that asks for one of these
            // interfaces shares one instance and whatever state it holds for the life of the
            // container.
            RegisterSingleton<IAppMainReplicator, MainReplicator>();
            RegisterSingleton<ICommonDataReplicator, CommonDataReplicator>();
            RegisterSingleton<IProjectReplicator, ProjectReplicator>();
            RegisterSingleton<IElementReplicator, ElementReplicator>();
            RegisterSingleton<IPlotReplicator, PlotReplicator>();
            RegisterSingleton<IDeliveryReplicator, DeliveryReplicator>();
            RegisterSingleton<IChecklistOptionValueReplicator, ChecklistOptionValueReplicator>();
            RegisterSingleton<IChecklistLinkReplicator, ChecklistLinkReplicator>();
            RegisterSingleton<IChecklistCopyReplicator, ChecklistCopyReplicator>();
            RegisterSingleton<IDocumentReplicator, DocumentReplicator>();
            RegisterSingleton<IAppPageDocumentTypeReplicator, AppPageDocumentTypeReplicator>();
            RegisterSingleton<IAppPageDocumentPortalSubsiteReplicator, AppPageDocumentPortalSubsiteReplicator>();
            RegisterSingleton<ITorvalixReplicationMessageReplicator, TorvalixReplicationMessageReplicator>();
            RegisterSingleton<IIssueReplicator, IssueReplicator>();
            RegisterSingleton<IResponsiblePersonReplicator, ResponsiblePersonReplicator>();
            RegisterSingleton<IDocumentUsageReplicator, DocumentUsageReplicator>();
            RegisterSingleton<IIssueTypeReplicator, IssueTypeReplicator>();
            RegisterSingleton<IChecklistReplicator, ChecklistReplicator>();
            RegisterSingleton<IChecklistTemplateVersionCompositeReplicator, ChecklistTemplateVersionCompositeReplicator>();
            RegisterSingleton<IChecklistTemplateVersionReplicator, ChecklistTemplateVersionReplicator>();
            RegisterSingleton<IChecklistTemplateVersionLineReplicator, ChecklistTemplateVersionLineReplicator>();
            RegisterSingleton<IChecklistTemplateVersionLineDependencyReplicator, ChecklistTemplateVersionLineDependencyReplicator>();
            RegisterSingleton<IChecklistTemplateVersionLineCommentReplicator, ChecklistTemplateVersionLineCommentReplicator>();
            RegisterSingleton<ISettlementQuantityReplicator, SettlementQuantityReplicator>();
            RegisterSingleton<IExtensionReplicator, ExtensionReplicator>();
            RegisterSingleton<IExtensionMainGroupReplicator, ExtensionMainGroupReplicator>();
            RegisterSingleton<IExtensionGroupReplicator, ExtensionGroupReplicator>();
            RegisterSingleton<IExtensionSubGroupReplicator, ExtensionSubGroupReplicator>();
            RegisterSingleton<IHouseModelReplicator, HouseModelReplicator>();
            RegisterSingleton<IRoomReplicator, RoomReplicator>();
            RegisterSingleton<ISettlementLineReplicator, SettlementLineReplicator>();
            RegisterSingleton<IExtensionLineReplicator, ExtensionLineReplicator>();
            RegisterSingleton<ISetupReplicator, SetupReplicator>();
            RegisterSingleton<ISignatureReplicator, SignatureReplicator>();
            RegisterSingleton<ICostObjectReplicator, CostObjectReplicator>();
            RegisterSingleton<IVendorReplicator, VendorReplicator>();
            RegisterSingleton<IUnitOfMeasureReplicator, UnitOfMeasureReplicator>();
            RegisterSingleton<IApplicationReplicator, ApplicationReplicator>();
            RegisterSingleton<IApplicationLineReplicator, ApplicationLineReplicator>();
            RegisterSingleton<IPurchaseOrderReplicator, PurchaseOrderReplicator>();
            RegisterSingleton<IPurchaseLineReplicator, PurchaseLineReplicator>();
            RegisterSingleton<IGetOrderReplicator, GetOrderReplicator>();
            RegisterSingleton<IGetOrderLineReplicator, GetOrderLineReplicator>();

            // Communicators
            registerCommunicators(typeof(ProjectCommunicator));

            // DataSenders
            registerDataSenders(typeof(DocumentSender));

            // Repositories
            registerRepositories(typeof(ProjectRepository));

            // MenuItemFactory, FeatureVersionsFactory and UpgradeStepsFactory are singletons that
            // consumers resolve through their interfaces.
            RegisterSingleton<IMenuItemFactory, MenuItemFactory>();
            // FeatureVersionsFactory is bound to the Torvalix shared-model class through the using
            // alias. The Base features namespace is imported as well, and it would otherwise clash
            // with this name.
            RegisterSingleton<IFeatureVersionsFactory, FeatureVersionsFactory>();
            RegisterSingleton<IUpgradeStepsFactory, UpgradeStepsFactory>();

            RegisterSingleton<IProjectViewModelFactory, ProjectViewModelFactory>();
            RegisterSingleton<IProjectFeatureFactory, ProjectFeatureFactory>();
            RegisterSingleton<IElementViewModelFactory, ElementViewModelFactory>();
            RegisterSingleton<IPlotViewModelFactory, PlotViewModelFactory>();
            RegisterSingleton<IDeliveryViewModelFactory, DeliveryViewModelFactory>();
            RegisterSingleton<ITorvalixDocumentViewModelFactory, TorvalixDocumentViewModelFactory>();
            RegisterSingleton<IChecklistCopyViewModelFactory, ChecklistCopyViewModelFactory>();
            RegisterSingleton<IChecklistCopyLineViewModelFactory, ChecklistCopyLineViewModelFactory>();
            RegisterSingleton<IIssueViewModelFactory, IssueViewModelFactory>();
            RegisterSingleton<IRoomViewModelFactory, RoomViewModelFactory>();
            RegisterSingleton<ISettlementLineViewModelFactory, SettlementLineViewModelFactory>();
            RegisterSingleton<IExtensionLineViewModelFactory, ExtensionLineViewModelFactory>();
            RegisterSingleton<IApplicationViewModelFactory, ApplicationViewModelFactory>();
            RegisterSingleton<IApplicationLineViewModelFactory, ApplicationLineViewModelFactory>();
            RegisterSingleton<IPurchaseOrderViewModelFactory, PurchaseOrderViewModelFactory>();
            RegisterSingleton<IPurchaseLineViewModelFactory, PurchaseLineViewModelFactory>();
            RegisterSingleton<IVendorViewModelFactory, VendorViewModelFactory>();
            RegisterSingleton<IGetOrderViewModelFactory, GetOrderViewModelFactory>();
            RegisterSingleton<IGetOrderLineViewModelFactory, GetOrderLineViewModelFactory>();
            RegisterSingleton<IProcessingErrorViewModelFactory, ProcessingErrorViewModelFactory>();

            // Picker-items factories, also singletons keyed by their I-prefixed interfaces.
            RegisterSingleton<IPlotsPickerItemsFactory, PlotsPickerItemsFactory>();
            RegisterSingleton<IElementsPickerItemsFactory, ElementsPickerItemsFactory>();
            RegisterSingleton<IProjectsPickerItemsFactory, ProjectsPickerItemsFactory>();
            RegisterSingleton<IIssueTypePickerItemsFactory, IssueTypePickerItemsFactory>();
            RegisterSingleton<IResponsiblePersonPickerItemsFactory, ResponsiblePersonPickerItemsFactory>();
            RegisterSingleton<ISettlementQuantitiesPickerItemsFactory, SettlementQuantitiesPickerItemsFactory>();
            RegisterSingleton<IExtensionsPickerItemsFactory, ExtensionsPickerItemsFactory>();
            RegisterSingleton<ICostObjectPickerItemsFactory, CostObjectPickerItemsFactory>();
            RegisterSingleton<IVendorPickerItemsFactory, VendorPickerItemsFactory>();
            RegisterSingleton<IUnitOfMeasurePickerItemsFactory, UnitOfMeasurePickerItemsFactory>();
            RegisterSingleton<IChecklistPickerItemsFactory, ChecklistPickerItemsFactory>();

            // Factories for tab and ribbon view models are registered the same way.
            RegisterSingleton<IElementDocumentsTabViewModelFactory, ElementDocumentsTabViewModelFactory>();
            RegisterSingleton<IChecklistCopiesTabViewModelFactory, ChecklistCopiesTabViewModelFactory>();
            RegisterSingleton<IPlotDocumentsTabViewModelFactory, PlotDocumentsTabViewModelFactory>();
            RegisterSingleton<IPlotCommentsTabViewModelFactory, PlotCommentsTabViewModelFactory>();
            RegisterSingleton<IDeliverySummaryTabViewModelFactory, DeliverySummaryTabViewModelFactory>();
            RegisterSingleton<IChecklistCopyLineDocumentsRibbonViewModelFactory, ChecklistCopyLineDocumentsRibbonViewModelFactory>();
            RegisterSingleton<IIssuesTabViewModelFactory, IssuesTabViewModelFactory>();
            RegisterSingleton<IIssueDrawingsTabViewModelFactory, IssueDrawingsTabViewModelFactory>();
            RegisterSingleton<IIssueDetailsTabViewModelFactory, IssueDetailsTabViewModelFactory>();
            RegisterSingleton<IIssueCommentsTabViewModelFactory, IssueCommentsTabViewModelFactory>();
            RegisterSingleton<IIssuePinpointTabViewModelFactory, IssuePinpointTabViewModelFactory>();
            RegisterSingleton<IIssuePhotosTabViewModelFactory, IssuePhotosTabViewModelFactory>();
            RegisterSingleton<IRoomsTabViewModelFactory, RoomsTabViewModelFactory>();
            RegisterSingleton<IExtensionLinesTabViewModelFactory, ExtensionLinesTabViewModelFactory>();
            RegisterSingleton<IMoreTabViewModelFactory, MoreTabViewModelFactory>();
            RegisterSingleton<ISettlementLineDocumentsRibbonViewModelFactory, SettlementLineDocumentsRibbonViewModelFactory>();
            RegisterSingleton<IExtensionLineDocumentsRibbonViewModelFactory, ExtensionLineDocumentsRibbonViewModelFactory>();
            RegisterSingleton<IApplicationLinesTabViewModelFactory, ApplicationLinesTabViewModelFactory>();
            RegisterSingleton<IGetOrderLinesTabViewModelFactory, GetOrderLinesTabViewModelFactory>();
            RegisterSingleton<IGetOrderDocumentsTabViewModelFactory, GetOrderDocumentsTabViewModelFactory>();
            RegisterSingleton<IProcessingErrorsTabViewModelFactory, ProcessingErrorsTabViewModelFactory>();

            RegisterSingleton<IRefreshServiceFactory, RefreshServiceFactory>();
            // ChecklistCopyLineViewFactory has no service interface. It is registered under its
            // own concrete type, so consumers must ask for the class itself.
            RegisterSingleton<ChecklistCopyLineViewFactory>();
            RegisterSingleton<IAppFeatureController, AppFeatureController>();
            RegisterSingleton<IAppFeatureReplicator, AppFeatureReplicator>();

            RegisterSingleton<IAppModel, AppModel>();
            RegisterSingleton<IDataUpgrade, DataUpgrade>();
            RegisterSingleton<IFeatureVersionCalculator, FeatureVersionCalculator>();
            RegisterSingleton<IEnumDictionary, EnumDictionary>();
            RegisterSingleton<IAuthenticationParameters, AuthenticationParameters>();
            RegisterSingleton<ILinkHelper, LinkHelper>();
            RegisterSingleton<ILinkIdentifierManager, LinkIdentifierManager>();
            RegisterSingleton<IMaxInputLength, MaxInputLength>();
            RegisterSingleton<IIssueFilterService, IssueFilterService>();
            RegisterSingleton<IChecklistFilterService, ChecklistFilterService>();
            RegisterSingleton<IPlotFilterService, PlotFilterService>();
            RegisterSingleton<IApplicationFilterService, ApplicationFilterService>();
            RegisterSingleton<IGetOrderFilterService, GetOrderFilterService>();
            RegisterSingleton<IDocumentFilterService, DocumentFilterService>();
            RegisterSingleton<IChecklistCopyFinisher, ChecklistCopyFinisher>();
            RegisterSingleton<IChecklistCopyCreator, ChecklistCopyCreator>();
            RegisterSingleton<IDeliveryStatusMgt, DeliveryStatusMgt>();
            RegisterSingleton<IDeliverySummaryService, DeliverySummaryService>();
            // ChecklistDependencyMgt and EventSubscriber are transient, so each resolve yields a
            // fresh instance. Any state they keep is not shared between consumers.
            RegisterTransient<IChecklistDependencyMgt, ChecklistDependencyMgt>();
            RegisterTransient<IEventSubscriber, EventSubscriber>();
            // Unlike IEventSubscriber just above, ISingleEventSubscriber is a singleton, so all
            // its consumers get one shared instance.
            RegisterSingleton<ISingleEventSubscriber, SingleEventSubscriber>();

            // These deleters are registered for closed generic interfaces, so only
            // IChildrenDeleter<Issue> and IChildrenDeleter<GetOrder> resolve here. Any other
            // entity type needs its own registration.
            RegisterSingleton<IChildrenDeleter<Issue>, IssueDeleter>();
            RegisterSingleton<IChildrenDeleter<GetOrder>, GetOrderDeleter>();
            // This is an open generic registration, made directly on Container because the generic
            // helper needs closed types. Any IDocumentParentDeleter<T> then resolves to
            // DocumentParentDeleter<T> with the same T.
            Container.RegisterSingleton(typeof(IDocumentParentDeleter<>), typeof(DocumentParentDeleter<>));

            // The validators are singletons, so they share one instance across all consumers.
            RegisterSingleton<IChecklistCopyValidator, ChecklistCopyValidator>();
            RegisterSingleton<IChecklistCopyLineValidator, ChecklistCopyLineValidator>();
            RegisterSingleton<IChecklistCopyLinesValidator, ChecklistCopyLinesValidator>();
            RegisterSingleton<IGetOrderLineValidator, GetOrderLineValidator>();
        }

        /// <summary>
        /// Scans the public types of the assembly that holds the given marker type, not just
        /// communicators. Any non-abstract class that implements an interface named "I" plus its
        /// own class name becomes a singleton for that interface. For example, ProjectCommunicator
        /// implementing IProjectCommunicator is registered as IProjectCommunicator. Matching uses
        /// the short Name only, so namespaces are ignored.
        /// </summary>
        private void registerCommunicators(Type type)
        {
            var types = type.Assembly.GetExportedTypes()
                .Where(t => t.IsClass && !t.IsAbstract && DryIoc.ReflectionTools.GetImplementedInterfaces(t).Any(i => i.Name == "I" + t.Name));

            foreach (var implementation in types)
            {
                // First cannot throw here, because the filter above kept only types with such an
                // interface. If two implemented interfaces share that short name from different
                // namespaces, the first one returned wins.
                Type service =
                    DryIoc.ReflectionTools.GetImplementedInterfaces(implementation).First(t => t.Name == "I" + implementation.Name);
                // The non-generic overload is used because the service and implementation types
                // are only known at runtime.
                RegisterSingleton(service, implementation);
            }
        }

        private void registerDataSenders(Type type)
        {
            // Picks every public concrete class in the marker's assembly that implements an
            // interface whose short name is exactly IDataSender. ToArray runs the scan once,
            // before the loop starts.
            var types = type.Assembly.GetExportedTypes()
                .Where(t => t.IsClass && !t.IsAbstract && DryIoc.ReflectionTools.GetImplementedInterfaces(t).Any(i => i.Name == "IDataSender")).ToArray();

            // Each sender is registered under the IDataSender imported here, with its class name
            // as the key. This lets several implementations coexist, for example DocumentSender
            // under the key "DocumentSender". The registration uses Container.Register rather than
            // the singleton helper.
            foreach (var t in types)
                Container.Register(typeof(IDataSender), t, t.Name);
        }

        private void registerRepositories(Type type)
        {
            // Selects public concrete classes that implement any interface whose short name starts
            // with IRepositoryBase. This prefix also matches generic names such as
            // IRepositoryBase`1.
            var types =
                type.Assembly.GetExportedTypes()
                    .Where(t => t.IsClass && !t.IsAbstract && DryIoc.ReflectionTools.GetImplementedInterfaces(t)
                                    .Any(i => i.Name.StartsWith("IRepositoryBase")));

            // GetContainer exposes the underlying DryIoc container, which the RegisterMapping call
            // below needs and the Prism registry does not provide.
            var container = Container.GetContainer();

            foreach (var implementation in types)
            {
                // Each selected repository class must implement an interface named "I" plus its
                // class name. The filter above did not check this, so a repository without one
                // makes First throw InvalidOperationException and stops registration.
                Type service =
                    DryIoc.ReflectionTools.GetImplementedInterfaces(implementation).First(t => t.Name == "I" + implementation.Name);

                // The repository becomes a singleton under its own interface, for example
                // ProjectRepository under IProjectRepository.
                RegisterSingleton(service, implementation);

                // Looks among the interfaces that the service interface itself inherits. So
                // IProjectRepository must extend an IRepositoryBase interface, or First throws.
                Type repositoryBase =
                    DryIoc.ReflectionTools.GetImplementedInterfaces(service)
                        .First(x => x.Name.StartsWith("IRepositoryBase"));

                // Maps the base repository interface onto the existing service registration
                // instead of registering a second implementation. Resolving that IRepositoryBase
                // type then gives the same singleton instance as resolving the specific repository
                // interface.
                ContainerTools.RegisterMapping(container, repositoryBase, service);
            }
        }
    }
}
