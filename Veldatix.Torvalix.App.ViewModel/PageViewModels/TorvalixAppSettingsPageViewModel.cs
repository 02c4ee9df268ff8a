/*
 * Extends the shared app settings page with a processing-errors tab, created once in the
 * constructor through its factory. It also supplies the app-specific values that the base class
 * reads through overrides: a text fragment used in the proxy check, a test server URL, and
 * demo-data generation, which this app does not support. Warning 4014 about unawaited calls is
 * disabled for the whole file.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
#pragma warning disable 4014

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class TorvalixAppSettingsPageViewModel : AppSettingsPageViewModel
    {
        private ProcessingErrorsTabViewModel _processingErrorsTabViewModel;

        public TorvalixAppSettingsPageViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IAppConfigRepository appConfigRepository,
            IAppSetupRepository appSetupRepository,
            ISqliteStorage localStorage, ISqliteBlobStorage sqliteBlobStorage,
            ICommonDataReplicator commonDataReplicator,
            IProcessingErrorsTabViewModelFactory processingErrorsTabViewModelFactory,
            IVersionService versionService, IDbImportService dbImportService, IDbExportService dbExportService,
            IAuthorizationService authorizationService, ICloseApplicationService closeApplicationService,
            IPreferences preferences, ILogin login)
            : base(viewModelEssentials, localStorage, sqliteBlobStorage, appConfigRepository, login, versionService, appSetupRepository, dbImportService, dbExportService, commonDataReplicator, authorizationService, closeApplicationService, preferences, navigationService)
        {
            // The tab is built once, using the same navigation service that is passed to the base
            // class.
            ProcessingErrorsTabViewModel = processingErrorsTabViewModelFactory.GetProcessingErrorsTabViewModel(navigationService);
        }
        
        public ProcessingErrorsTabViewModel ProcessingErrorsTabViewModel
        {
            get => _processingErrorsTabViewModel;
            set => SetProperty(ref _processingErrorsTabViewModel, value);
        }

        protected override string ProxyIsValidPartialResponseContent => "NORTHWINDOSA";

        protected override string TestServerUrl => "https://test.northwind.example/";

        /// <summary>
        /// The method is not async, so the exception is thrown at the call itself rather than
        /// stored in a returned Task. A caller that does not await still sees NotSupportedException
        /// straight away.
        /// </summary>
        protected override Task GenerateDemoDataAsync() => throw new NotSupportedException();
    }
}
