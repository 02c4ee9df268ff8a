/*
 * Builds the app's dependency-injection registrations on a Prism container registry backed by
 * DryIoc. RegisterTypes runs the private base registrations first (services, communicators with
 * their error rules, repositories, replicators and message-queue parts) and then the subclass's
 * RegisterAppTypes, so app registrations are added after the base ones. Protected helpers wrap the
 * registry with singleton, transient and named variants. RegisterServicesOnImplementation goes
 * down to the DryIoc container so that a base interface and an app-level interface share one
 * singleton. A virtual flag lets a subclass skip registering popup navigation.
 */
using System;
using Prism.Ioc;
using Prism.DryIoc;
using DryIoc;
using Prism.Plugin.Popups;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Loggers;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Replicator;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Sqlite;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.Communicator;
using Veldatix.Base.App.Repository;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Communicator.Communicators;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.App.Service.Exceptions.ErrorCodeProcessors;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.App.ViewModel.Interfaces.PickerBase;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.App.Repository.BlobExtensions;
using Veldatix.Base.App.Repository.CacheDecorators;
using Veldatix.Base.App.ViewModel.ViewModelFactories;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Xamarin.Essentials.Interfaces;
using Xamarin.Essentials.Implementation;
using Veldatix.Base.App.Replicator.MessageQueue;
using Veldatix.Base.App.Communicator.ExceptionHandling;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Communicator.ExceptionHandling.Rules;

namespace Veldatix.Base.App.Bootstrappers
{
    public abstract class TypesRegistrar
    {
        /// <summary>
        /// Exposed to subclasses so RegisterAppTypes can call registry extensions that the helpers
        /// below do not wrap.
        /// </summary>
        protected IContainerRegistry Container { get; }

        protected TypesRegistrar(IContainerRegistry container)
        {
            Container = container;
        }

        public void RegisterTypes()
        {
            // Base registrations come first; the app's registrations follow in the abstract hook.
            registerBaseAppTypes();
            RegisterAppTypes();
        }

        public abstract void RegisterAppTypes();

        /// <summary>
        /// Most services here are singletons, one instance for the container's lifetime; only the
        /// few registered with RegisterTransient get a new instance on each resolve.
        /// </summary>
        private void registerBaseAppTypes()
        {
            RegisterSingleton<IDbCryptoService, DbCryptoService>();
            RegisterSingleton<IExceptionFilterRuleFactory, ExceptionFilterFuleFactory>();
            RegisterSingleton<ILoggerService, LoggerService>();
            RegisterSingleton<IMainReplicator, MainReplicator>();
            RegisterSingleton<IBaseFeatureController, BaseFeatureController>();
            RegisterSingleton<ISqliteStorage, SqliteStorage>();
            RegisterSingleton<ISqliteBlobStorage, SqliteBlobStorage>();
            RegisterSingleton<ISqliteEventlogStorage, SqliteEventlogStorage>();
            RegisterSingleton<ILocalizedDecimalValidator, LocalizedDecimalValidator>();
            RegisterSingleton<IStartupIssues, StartupIssues>();
            RegisterSingleton<IStartUpUri, StartUpUri>();
            RegisterSingleton<ILogin, Login>();
            // Transient, unlike its neighbours: every resolve of ILoader creates a new Loader.
            RegisterTransient<ILoader, Loader>();
            RegisterSingleton<IMaxInputLength, MaxInputLength>();
            RegisterSingleton<IDeviceIdProvider, DeviceIdProvider>();
            RegisterSingleton<IHttpClientFactory, HttpClientFactory>();
            // Both of these are transient, so each consumer gets its own CookieRepository and
            // AuthorizeFactory instance.
            RegisterTransient<ICookieRepository, CookieRepository>();
            RegisterTransient<IAuthorizeFactory, AuthorizeFactory>();
            RegisterSingleton<ILoggedMethodRunner, LoggedMethodRunner>();
            RegisterSingleton<ICommandFactory, ViewModel.Other.CommandFactory.CommandFactory>();
            RegisterSingleton<IEnumsPickerItemsFactory, EnumsPickerItemsFactory>();
            RegisterSingleton<IItemsPickerItemsFactory, ItemsPickerItemsFactory>();
            RegisterSingleton<IPhotoService, PhotoService>();
            RegisterSingleton<ICameraService, CameraService>();
            RegisterSingleton<IDocumentService, DocumentService>();
            RegisterSingleton<IDataChunkService, DataChunkService>();
            RegisterSingleton<IDocumentViewModelFactory, DocumentViewModelFactory>();
            RegisterSingleton<IBlobExtensionFactory, BlobExtensionFactory>();
            RegisterSingleton<IFileDownloadViewModelFactory, FileDownloadViewModelFactory>();
            RegisterSingleton<ILoadingStateViewModelFactory, LoadingStateViewModelFactory>();
            RegisterSingleton<IProgressReporterFactory, ProgressReporterFactory>();
            RegisterSingleton<IPhotoConverter, PhotoConverter>();
            RegisterSingleton<IUrlBuilder, UrlBuilder>();
            RegisterSingleton<INetworkConnectivityChecker, NetworkConnectivityChecker>();
            RegisterSingleton<IResourceManagerBaseApp, EmbeddedResourceManager>();
            // Registers the concrete EmbeddedResources class as its own service, with no
            // interface.
            RegisterSingleton<EmbeddedResources>();
            RegisterSingleton<IAutoRefreshTokenService, AutoRefreshTokenService>();
            RegisterSingleton<ILocalEventLogger, LocalEventLogger>();
            RegisterSingleton<IMainStoreConnectionFactory, MainStoreConnectionFactory>();
            RegisterSingleton<IBlobStoreConnectionFactory, BlobStoreConnectionFactory>();
            RegisterSingleton<IEventlogStoreConnectionFactory, EventlogStoreConnectionFactory>();
            RegisterSingleton<IDatabaseCleanup, DatabaseCleanupBase>();
            RegisterSingleton<IPreferences, PreferencesImplementation>();
            RegisterSingleton<IQueueItemErrorCodeHandler, QueueItemErrorCodeHandler>();
            // Two implementations of the same interface are kept apart by name; here the name is
            // the processor's full type name, so resolving one of them by name needs that exact
            // namespace-qualified string.
            RegisterTransient<IQueueItemErrorCodeProcessor, InvalidDataChunksFileSizeProcessor>(typeof(InvalidDataChunksFileSizeProcessor).FullName);
            RegisterTransient<IQueueItemErrorCodeProcessor, NoDataChunksProcessor>(typeof(NoDataChunksProcessor).FullName);
            RegisterSingleton<IReplicationMessageErrorCodeHandler, ReplicationMessageErrorCodeHandler>();

            // The flag defaults to false, so popup navigation is registered unless a subclass
            // overrides SkipRegisterPopupNavigationService to return true.
            if (!SkipRegisterPopupNavigationService)
            {
                Container.RegisterPopupNavigationService();
            }

            // The grouped registrations run after the general services above and before the last
            // two registrations below.
            registerCommunicators();
            registerRepositories();
            registerReplicators();
            registerMessageQueue();
            RegisterSingleton<IAssemblyProvider, AssemblyProvider>();
            RegisterTransient<IViewModelEssentials, ViewModelEssentials>();
        }

        /// <summary>
        /// Override with true in a subclass to leave popup navigation registration out of the base
        /// set.
        /// </summary>
        protected virtual bool SkipRegisterPopupNavigationService => false;

        private void registerCommunicators()
        {
            RegisterSingleton<IReplicationMessageCommunicator, ReplicationMessageCommunicator>();
            RegisterSingleton<IDbExportCommunicator, DbExportCommunicator>();
            RegisterSingleton<IAppFeatureCommunicator, AppFeatureCommunicator>();
            RegisterSingleton<IAppSetupCommunicator, AppSetupCommunicator>();
            RegisterSingleton<IAllowedFileExtensionCommunicator, AllowedFileExtensionCommunicator>();
            RegisterSingleton<IReadCommunicator, ReadCommunicator>();
            RegisterSingleton<IWriteCommunicator, Communicator.WriteCommunicator>();
            RegisterSingleton<ICommunicationExceptionHandler, CommunicationExceptionHandler>();
            RegisterSingleton<IDocumentContentsCommunicator, DocumentContentsCommunicator>();
            RegisterSingleton<IDocumentCommunicator, DocumentCommunicator>();
            RegisterSingleton<IDataChunkCommunicator, DataChunkCommunicator>();
            // Each error rule is registered transient under its short class name from nameof, so
            // all five coexist under IErrorRule and each can be resolved by that name.
            RegisterTransient<IErrorRule, ErrorCodeExceptionRule>(nameof(ErrorCodeExceptionRule));
            RegisterTransient<IErrorRule, InternalServerErrorExceptionRule>(nameof(InternalServerErrorExceptionRule));
            RegisterTransient<IErrorRule, NoNetworkExceptionRule>(nameof(NoNetworkExceptionRule));
            RegisterTransient<IErrorRule, UnauthorizedExceptionRule>(nameof(UnauthorizedExceptionRule));
            RegisterTransient<IErrorRule, DefaultExceptionRule>(nameof(DefaultExceptionRule));
            RegisterSingleton<IVersionCommunicator, VersionCommunicator>();
            RegisterSingleton<IGapMgtCommunicator, GapMgtCommunicator>();
        }

        private void registerReplicators()
        {
            RegisterSingleton<IBaseAppReplicationMessageReplicator, BaseAppReplicationMessageReplicator>();
            RegisterSingleton<IAllowedFileExtensionReplicator, AllowedFileExtensionReplicator>();
            RegisterSingleton<IDbExportReplicator, DbExportReplicator>();
            RegisterSingleton<IDocumentContentsReplicator, DocumentContentsReplicator>();
            RegisterSingleton<IVersionReplicator, VersionReplicator>();
            RegisterSingleton<IAppSetupReplicator, AppSetupReplicator>();
            RegisterSingleton<IUserDataReplicator, UserDataReplicator>();
        }

        private void registerRepositories()
        {
            // Called directly on the registry as an extension rather than through the wrappers in
            // this class.
            Container.RegisterAppConfigRepository();
            RegisterTransient<IDataUpgradeLogItemRepository, DataUpgradeLogItemRepository>();
            // Both queue item repository interfaces resolve to the CacheDecorator classes, as
            // singletons, so every consumer of a given priority shares one instance.
            RegisterSingleton<IQueueItemRepository, NormalPrioQueueItemRepositoryCacheDecorator>();
            RegisterSingleton<IHighPrioQueueItemRepository, HighPrioQueueItemRepositoryCacheDecorator>();
            RegisterSingleton<IAllowedFileExtensionRepository, AllowedFileExtensionRepository>();
            RegisterSingleton<IAppFeatureRepository, AppFeatureRepository>();
            RegisterTransient<IAppSetupRepository, AppSetupRepository>();
            RegisterSingleton<IDocumentRepository, DocumentRepository>();
            RegisterSingleton<IDocumentLinkRepository, DocumentLinkRepository>();
            RegisterSingleton<ISignatureRepository, SignatureRepository>();
            RegisterSingleton<ISignaturePointsRepository, SignaturePointsRepository>();
            RegisterSingleton<IDataChunkRepository, DataChunkRepository>();
        }

        private void registerMessageQueue()
        {
            RegisterSingleton<IHighPrioMessageQueue, HighPrioMessageQueue>();
            RegisterSingleton<INormalPrioMessageQueue, NormalPrioMessageQueue>();
            RegisterSingleton<IQueueItemProblemHandler, QueueItemProblemHandler>();
            RegisterSingleton<IQueueItemHandler, QueueItemHandler>();
            RegisterSingleton<IMessageQueueProgressReporter, MessageQueueProgressReporter>();
            RegisterSingleton<IMessageQueueChecker, MessageQueueChecker>();
            // Named by its short class name, which leaves room for further IDataSender
            // implementations under other names.
            RegisterTransient<IDataSender, UserDataSender>(nameof(UserDataSender));
        }

        /// <summary>
        /// Lets an app-level service interface extend a base one while both resolve to the same
        /// object. TAppService must derive from TBaseService, and TAppImplementation must implement
        /// TAppService, as the constraints require.
        /// </summary>
        protected void RegisterServicesOnImplementation<TBaseService, TAppService, TAppImplementation>()
            where TAppService : TBaseService
            where TAppImplementation : TAppService
        {
            // Registered directly on DryIoc with singleton reuse, because the mapping below needs
            // a DryIoc registration to point at.
            Container.GetContainer().Register<TAppService, TAppImplementation>(Reuse.Singleton);
            // Maps TBaseService onto the TAppService registration just made, so resolving either
            // gives the same singleton; the two calls must stay in this order.
            Container.GetContainer().RegisterMapping<TBaseService, TAppService>();
        }

        protected void RegisterSingleton<TInterface, TImplementation>() where TImplementation : TInterface
        {
            Container.RegisterSingleton<TInterface, TImplementation>();
        }

        /// <summary>
        /// Type-based form for when the types are only known at run time; unlike the generic form,
        /// there is no compile-time check that implementation fits the interface.
        /// </summary>
        protected void RegisterSingleton(Type @interface, Type implementation)
        {
            Container.RegisterSingleton(@interface, implementation);
        }

        /// <summary>
        /// Registers T as its own service, as done for EmbeddedResources above.
        /// </summary>
        protected void RegisterSingleton<T>()
        {
            Container.RegisterSingleton<T>();
        }

        /// <summary>
        /// Despite the name, this calls the registry's plain Register, which gives a new instance
        /// per resolve.
        /// </summary>
        protected void RegisterTransient(Type @interface, Type implementation)
        {
            Container.Register(@interface, implementation);
        }

        /// <summary>
        /// A null name gives an ordinary unnamed registration; a name makes a keyed registration,
        /// which is how several IErrorRule, IDataSender and IQueueItemErrorCodeProcessor
        /// implementations coexist.
        /// </summary>
        protected void RegisterTransient<TInterface, TImplementation>(string name = null) where TImplementation : TInterface
        {
            Container.Register<TInterface, TImplementation>(name);
        }
    }
}
