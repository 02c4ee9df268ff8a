/*
 * Backs an app settings page: it edits and persists the proxy URL held in the app config, tests
 * the connection to it, exports, imports, backs up and wipes the local SQLite stores, and toggles
 * developer preferences. Editing ProxyUrl clears the stored login data and then saves a normalized
 * URL through the config repository. When the page disappears and no identity provider is set, the
 * same normalized URL is pushed to the authorization service. All commands are built once in the
 * constructor, and several are gated by config-derived or virtual flags. Subclasses supply the
 * test server URL, demo data generation and optional hooks such as document saving and post-clean
 * work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials.Interfaces;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    /// <summary>
    /// Derived view models must provide TestServerUrl, ProxyIsValidPartialResponseContent and
    /// GenerateDemoDataAsync, and may override the virtual flags and hooks.
    /// </summary>
    public abstract class AppSettingsPageViewModel : BindableBase, IPageAppearanceAware
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly ISqliteStorage _localStorage;
        private readonly ISqliteBlobStorage _localBlobStorage;
        private readonly IVersionService _versionService;
        private readonly IDbImportService _dbImportService;
        private readonly IDbExportService _dbExportService;
        private readonly ICommonDataReplicator _commonDataReplicator;
        private readonly IAuthorizationService _authorizationService;
        private readonly ICloseApplicationService _closeApplicationService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Supplies the localized titles, messages and button captions for every dialog this class
        /// shows.
        /// </summary>
        protected readonly EmbeddedResources Resources = EmbeddedResources.Instance;
        /// <summary>
        /// Read once in the constructor from the app setup; a null or empty value clears
        /// IsPrivacyPolicyExisting and turns the matching command into a no-op.
        /// </summary>
        private readonly string? _privacyPolicyUrlFromNav;

        /// <summary>
        /// Loaded once at construction and used by read-only properties such as NavVersion,
        /// ProxyVersion and IsGenerateDemoDataEnabled, while save, updateEndPoint and
        /// clearLoginConfig fetch the config from the repository again on each call.
        /// </summary>
        protected readonly AppConfig AppConfig;
        protected readonly IPreferences Preferences;

        /// <summary>
        /// Shown in place of an empty proxy URL, and also a sentinel: assigning exactly this prefix
        /// to ProxyUrl does not store it.
        /// </summary>
        private const string Https = "https://";
        private const string VeldatixPrivacyPolicy = "https://www.vendor.example/privacy-policy/";

        protected abstract string TestServerUrl { get; }
        protected abstract string ProxyIsValidPartialResponseContent { get; }

        protected AppSettingsPageViewModel(IViewModelEssentials essentials,
                                           ISqliteStorage localStorage,
                                           ISqliteBlobStorage localBlobStorage,
                                           IAppConfigRepository appConfigRepository,
                                           ILogin login,
                                           IVersionService versionService,
                                           IAppSetupRepository appSetupRepository,
                                           IDbImportService dbImportService,
                                           IDbExportService dbExportService,
                                           ICommonDataReplicator commonDataReplicator,
                                           IAuthorizationService authorizationService,
                                           ICloseApplicationService closeApplicationService,
                                           IPreferences preferences,
                                           INavigationService navigationService)
        {
            _localStorage = localStorage;
            _localBlobStorage = localBlobStorage;
            _appConfigRepository = appConfigRepository;
            Essentials = essentials;
            Login = login;
            _versionService = versionService;
            _dbImportService = dbImportService;
            _dbExportService = dbExportService;
            _commonDataReplicator = commonDataReplicator;
            _navigationService = navigationService;
            _authorizationService = authorizationService;
            _closeApplicationService = closeApplicationService;
            Preferences = preferences;

            OpenVeldatixPrivacyPolicyCommand = Essentials.CommandFactory.CreateAwaitedCommand(openVeldatixPrivacyPolicy);
            OpenPrivacyPolicyFromNavCommand = Essentials.CommandFactory.CreateAwaitedCommand(openPrivacyPolicyFromNav);
            SendDbToServerCommand = Essentials.CommandFactory.CreateAwaitedCommand(sendDbToServerAsync);

            // Enabled only in demo mode with a resource number set, as computed by
            // IsGenerateDemoDataEnabled.
            GenerateDemoDataCommand = Essentials.CommandFactory.CreateAwaitedCommand(GenerateDemoDataAsync,
                                                                                     () => IsGenerateDemoDataEnabled);

            // Offered only on iOS before common data has been pulled, the same condition that
            // shows the App Store buttons.
            SetTestServerProxyUrlCommand = Essentials.CommandFactory.CreateCommand(setTestServerUrl,
                                                                                   () => AppleAppStoreButtonsVisible);

            // The view passes the URL validator as the command parameter, and testConnection runs
            // it once after its timing loop.
            TestConnectionCommand = Essentials.CommandFactory.CreateCommand<IUrlValidator>(async v => await testConnection(v));

            CleanStorageCommand = Essentials.CommandFactory.CreateAwaitedCommand(cleanStorage);

            // Both this command and the data integrity command stay disabled unless a subclass
            // overrides the virtual flag to true.
            SaveDocsCommand = Essentials.CommandFactory.CreateAwaitedCommand(SaveDocs, () => IsSaveDocsEnabled);

            NavigateToDataIntegrityCheck =
                Essentials.CommandFactory.CreateCommand(NavigateToDataIntegrityCheckPage,
                                                        () => IsDataIntegrityCheckEnabled);

            ExportDatabaseCommand = Essentials.CommandFactory.CreateAwaitedCommand(exportDatabaseAsync);
            ImportDatabaseCommand = Essentials.CommandFactory.CreateAwaitedCommand(importDatabaseAsync);

            // The platform flags are computed once here and never change afterwards.
            var platform = essentials.DeviceService.RuntimePlatform;
            IsUwpPlatform = platform == RuntimePlatform.UWP;
            IsIosPlatform = platform == RuntimePlatform.iOS;
            _privacyPolicyUrlFromNav = appSetupRepository.Get()?.PrivacyPolicyUrl;
            IsPrivacyPolicyExisting = !string.IsNullOrEmpty(_privacyPolicyUrlFromNav);

            AppConfig = appConfigRepository.Get(false);
            proxyUri = AppConfig.ProxyUrl;
        }

        public DelegateCommand OpenVeldatixPrivacyPolicyCommand { get; }
        public DelegateCommand OpenPrivacyPolicyFromNavCommand { get; }
        public DelegateCommand SendDbToServerCommand { get; protected set; }
        public DelegateCommand GenerateDemoDataCommand { get; }
        public DelegateCommand SetDemoProxyUrlCommand { get; }
        public DelegateCommand SetTestServerProxyUrlCommand { get; }
        public DelegateCommand<IUrlValidator> TestConnectionCommand { get; }
        public DelegateCommand CleanStorageCommand { get; }
        public DelegateCommand SaveDocsCommand { get; }
        public DelegateCommand NavigateToDataIntegrityCheck { get; }

        public DelegateCommand ExportDatabaseCommand { get; protected set; }

        public DelegateCommand ImportDatabaseCommand { get; }

        public bool IsPrivacyPolicyExisting { get; set; }

        public string AppVersion => _versionService.Version;

        public string NavVersion => AppConfig.NavVersion;

        public string ProxyVersion => AppConfig.ProxyVersion;

        public bool IsGenerateDemoDataEnabled => AppConfig.DemoMode && !string.IsNullOrEmpty(AppConfig.ResourceNo);

        /// <summary>
        /// Once common data has been pulled, the proxy URL can no longer be edited unless a
        /// subclass overrides this.
        /// </summary>
        public virtual bool ProxyUrlEditable => !_commonDataReplicator.IsCommonDataPulled();

        public virtual bool AppleAppStoreButtonsVisible =>
            !_commonDataReplicator.IsCommonDataPulled() && IsIosPlatform;

        public bool IsUwpPlatform { get; }

        public bool IsIosPlatform { get; }

        public IViewModelEssentials Essentials { get; }

        public ILogin Login { get; }

        public virtual string AppVersionComment => string.Empty;

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        private bool _isActivityIndicatorRunning;

        public bool IsActivityIndicatorRunning
        {
            get => _isActivityIndicatorRunning;
            set => SetProperty(ref _isActivityIndicatorRunning, value);
        }

        private string proxyUri
        {
            get
            {
                if (string.IsNullOrEmpty(_proxyUri))
                {
                    _proxyUri = Https;
                }

                return _proxyUri;
            }
            set => _proxyUri = value;
        }

        private string? _proxyUri;

        public string ProxyUrl
        {
            get { return proxyUri; }
            set
            {
                // An unchanged value returns at once, so login data is not cleared and save does
                // not run.
                if (proxyUri == value)
                {
                    return;
                }

                if (value != Https)
                {
                    // Removes every Environment.NewLine sequence, so a URL entered with a trailing
                    // line break is stored without it.
                    var uriWithoutNewLines = value.Replace(Environment.NewLine, "");

                    if (uriWithoutNewLines != value)
                    {
                        RaisePropertyChanged(nameof(ProxyUrl));
                    }

                    proxyUri = uriWithoutNewLines;

                    // A new server invalidates the stored gap URL, access token and identity
                    // provider; resetting the provider to None also lets updateEndPoint push this
                    // URL when the page disappears.
                    clearLoginConfig();
                }

                save();
            }
        }

        public virtual bool IsSaveDocsEnabled => false;

        public virtual bool IsDataIntegrityCheckEnabled => false;

        /// <summary>
        /// The lifecycle callback returns void, so the endpoint update runs as async void and the
        /// caller does not wait for it to finish.
        /// </summary>
        public async void OnPageDisappearing()
        {
            await updateEndPoint();
        }

        public void OnPageAppearing()
        {
        }

        /// <summary>
        /// Hook that runs after both stores are wiped and before the restart notice is shown.
        /// </summary>
        public virtual void OnAfterStorageCleaned()
        {
        }

        protected abstract System.Threading.Tasks.Task GenerateDemoDataAsync();

        protected virtual System.Threading.Tasks.Task SaveDocs()
        {
            return System.Threading.Tasks.Task.FromResult(true);
        }

        protected virtual void NavigateToDataIntegrityCheckPage()
        {
        }

        /// <summary>
        /// Assigns through the ProxyUrl setter, so login data is cleared and the URL is saved
        /// exactly as for user input; the extra notification then refreshes the bound entry.
        /// </summary>
        private void setTestServerUrl()
        {
            ProxyUrl = TestServerUrl;
            RaisePropertyChanged(nameof(ProxyUrl));
        }

        /// <summary>
        /// Opens the fixed vendor privacy page only if the launcher reports it can; otherwise
        /// nothing happens.
        /// </summary>
        private async System.Threading.Tasks.Task openVeldatixPrivacyPolicy()
        {
            var uri = new Uri(VeldatixPrivacyPolicy);
            var isOpenable = await Launcher.CanOpenAsync(uri);

            if (isOpenable)
            {
                await Launcher.OpenAsync(uri);
            }
        }

        private async System.Threading.Tasks.Task openPrivacyPolicyFromNav()
        {
            if (string.IsNullOrEmpty(_privacyPolicyUrlFromNav))
            {
                return;
            }

            var uri = new Uri(_privacyPolicyUrlFromNav);
            var isOpenable = await Launcher.CanOpenAsync(uri);

            if (isOpenable)
            {
                await Launcher.OpenAsync(uri);
            }
        }

        /// <summary>
        /// Runs the database backup through the logged method runner, then opens the progress bar
        /// popup by its UiExperienceBase name.
        /// </summary>
        private async System.Threading.Tasks.Task sendDbToServerAsync()
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() => _localStorage.BackupDatabase());

            await _navigationService.NavigateAsync(UiExperienceBase.ProgressBarPopup.ToString());
        }

        private void save()
        {
            var appConfig = _appConfigRepository.Get(false);

            if (appConfig.ProxyUrl == ProxyUrl)
            {
                return;
            }

            appConfig.ProxyUrl = ProxyUrl.ToLowerInvariant().TrimEnd('/') + "/";

            _appConfigRepository.Flush();
        }

        private async System.Threading.Tasks.Task testConnection(IUrlValidator urlValidator)
        {
            // Ignores the command while a run is already in progress, so repeated taps do not
            // start overlapping batches of requests.
            if (IsActivityIndicatorRunning)
            {
                return;
            }

            IsActivityIndicatorRunning = true;

            // Uses the URL as entered, not the lowercased form that save stores.
            var uri = _proxyUri!;
            var results = new List<long>();
            var problems = 0;
            var client = Veldatix.Base.App.Service.Other.IocExtensions.Resolve<IHttpClientFactory>(Application.Current).GetHttpClient();

            // Sends 20 sequential GET requests and times each one whatever its outcome; a
            // non-success status and a thrown exception both count as a problem.
            foreach (var _ in Enumerable.Range(0, 20))
            {
                var stopWatch = System.Diagnostics.Stopwatch.StartNew();

                try
                {
                    var response = await client.GetAsync(uri, Guid.Empty);

                    if (response.IsSuccessStatusCode == false)
                    {
                        problems++;
                    }
                }
                catch (Exception)
                {
                    problems++;
                }

                stopWatch.Stop();

                results.Add(stopWatch.ElapsedMilliseconds);
            }

            IsActivityIndicatorRunning = false;

            // The validator runs once, after the indicator has been switched off.
            await urlValidator.ExecuteAsync(uri);

            // The template receives the URL, then the average, first, minimum and maximum times in
            // milliseconds; e.g. 300 ms for the first request and 100 ms for the other 19 give an
            // average of 110, first 300, minimum 100 and maximum 300.
            var message = string.Format(
                                        Resources.TestConnectionResult,
                                        _proxyUri,
                                        results.Average(),
                                        results[0],
                                        results.Min(),
                                        results.Max());

            // A single failed request among the 20 replaces the whole timing summary with the
            // server time-out error.
            if (problems > 0)
            {
                message = Resources.Error + ": " + Resources.msgLoginServerTimeOut;
            }

            await Essentials.PageDialogService.DisplayAlertAsync(
                                                                 Resources.TestConnection,
                                                                 message,
                                                                 Resources.OK);
        }

        /// <summary>
        /// Asks for confirmation, then wipes the SQLite store before the blob store, calls the
        /// subclass hook and tells the user to restart; answering No leaves both stores untouched.
        /// </summary>
        private async System.Threading.Tasks.Task cleanStorage()
        {
            var result = await Essentials.PageDialogService.DisplayAlertAsync(
                                                                              Resources.Warning,
                                                                              Resources
                                                                                  .msgAreYouSureYouWantToCleanStorage,
                                                                              Resources.Yes,
                                                                              Resources.No);
            if (result == false)
            {
                return;
            }

            _localStorage.CleanStorage();

            _localBlobStorage.CleanStorage();

            OnAfterStorageCleaned();

            await Essentials.PageDialogService.DisplayAlertAsync(
                                                                 Resources.Warning,
                                                                 Resources.PleaseRestartApplication,
                                                                 Resources.OK);
        }

        /// <summary>
        /// Pushes the proxy URL, normalized the same way as in save, only when no identity provider
        /// is configured; with any other provider the endpoints are left unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task updateEndPoint()
        {
            var appConfig = _appConfigRepository.Get(false);

            if (appConfig.IdentityProviderType != IdentityProviderType.None)
            {
                return;
            }

            var newProxyUrl = ProxyUrl.ToLowerInvariant().TrimEnd('/') + "/";

            await _authorizationService.UpdateEndpoints(newProxyUrl);
        }

        /// <summary>
        /// After confirmation, exports both the normal and the blob databases, combined as
        /// DatabaseType flags, to a public folder and shows the file path the export service
        /// returns.
        /// </summary>
        private async System.Threading.Tasks.Task exportDatabaseAsync()
        {
            var exportDatabase = await Essentials.PageDialogService.DisplayAlertAsync(
                Resources.ExportDatabase, Resources.ExportDatabaseQuestion, Resources.Yes, Resources.No);

            if (exportDatabase)
            {
                var exportedFilePath = _dbExportService.ExportDbToPublicFolder(DatabaseType.Normal | DatabaseType.Blob);

                await Essentials.PageDialogService.DisplayAlertAsync(Resources.ExportDatabase,
                                                                     string.Format(
                                                                                   Resources
                                                                                       .ExportDatabaseSuccessMessage,
                                                                                   exportedFilePath),
                                                                     Resources.OK);
            }
        }

        /// <summary>
        /// Lets the user pick a zip file, asks before replacing the database, streams the file into
        /// the import service and closes the application after the success dialog.
        /// </summary>
        private async System.Threading.Tasks.Task importDatabaseAsync()
        {
            // Each platform gets file types in the form its picker expects: an extension on UWP, a
            // MIME type on Android and uniform type identifiers on iOS.
            var options = new PickOptions
            {
                PickerTitle = Resources.ImportDatabase,
                FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.UWP, new[] { ".zip" } },
                    { DevicePlatform.Android, new[] { "application/zip" } },
                    { DevicePlatform.iOS, new[] { "com.pkware.zip-archive", "public.zip-archive" } }
                })
            };

            var file = await FilePicker.PickAsync(options);

            // Cancelling the picker returns null, which ends the import without any message.
            if (file == null)
            {
                return;
            }

            try
            {
                var replaceDatabase = await Essentials.PageDialogService.DisplayAlertAsync(
                    Resources.ImportDatabase, string.Format(Resources.ImportDatabaseQuestion, file.FileName),
                    Resources.Yes, Resources.No);

                if (replaceDatabase)
                {
                    // The stream is disposed as soon as the import finishes, before any dialog is
                    // shown.
                    using (var stream = await file.OpenReadAsync())
                    {
                        await _dbImportService.ImportDbZipFileAsync(file.FileName, stream);
                    }

                    // The success dialog and the shutdown run on the main thread, and the
                    // application closes only after the user confirms the dialog.
                    Essentials.DeviceService.BeginInvokeOnMainThread(async () =>
                    {
                        await Essentials.PageDialogService.DisplayAlertAsync(Resources.ImportDatabase,
                                                                             Resources.ImportDatabaseSuccessMessage,
                                                                             Resources.OK);

                        _closeApplicationService.CloseApplication();
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure while opening, confirming or importing is reported with the exception
                // message, and the application stays open.
                Essentials.DeviceService.BeginInvokeOnMainThread(async () =>
                {
                    await Essentials.PageDialogService.DisplayAlertAsync(Resources.ImportDatabase, ex.Message,
                                                                         Resources.OK);
                });
            }
        }

        /// <summary>
        /// Changes only the config object the repository returns; a later Flush, such as the one in
        /// save, is what persists these values.
        /// </summary>
        private void clearLoginConfig()
        {
            _appConfigRepository.Get(false).GapUrl = null;
            _appConfigRepository.Get(false).AccessToken = null;
            _appConfigRepository.Get(false).IdentityProviderType = IdentityProviderType.None;
        }

        /// <summary>
        /// The value lives in device preferences rather than in a field, so the setter raises
        /// PropertyChanged itself instead of calling SetProperty.
        /// </summary>
        public bool IsDeveloperModeEnabled
        {
            get => PreferenceExtension.GetIsDeveloperModeEnabled(Preferences);
            set
            {
                if (IsDeveloperModeEnabled == value)
                {
                    return;
                }

                PreferenceExtension.SetIsDeveloperModeEnabled(Preferences, value);
                RaisePropertyChanged(nameof(IsDeveloperModeEnabled));
            }
        }

        public bool IsLogToEventLogEnabled => PreferenceExtension.GetIsLogToEventLogEnabled(Preferences);

        public bool IsVerboseLoggingEnabled => PreferenceExtension.GetIsVerboseLoggingEnabled(Preferences);

        public bool ShouldHttpClientCloseConnection => PreferenceExtension.GetShouldHttpClientCloseConnection(Preferences);

        public bool ShouldLog401s => PreferenceExtension.GetShouldLog401s(Preferences);

        public bool ShouldShowErrorDetails => PreferenceExtension.GetShouldShowErrorDetails(Preferences);

        /// <summary>
        /// Does nothing when the resolver's current value already equals newValue; otherwise writes
        /// the value through setterFunction and, if asked, offers to restart the app.
        /// </summary>
        protected void SetDeveloperModePreference(Func<bool> oldValueResolver,
                                                  bool newValue,
                                                  Action<bool> setterFunction,
                                                  bool shouldShowForceRestartMesssage)
        {
            if (oldValueResolver.Invoke() == newValue)
            {
                return;
            }

            setterFunction(newValue);

            if (shouldShowForceRestartMesssage)
            {
                showForceRestartMessage();
            }
        }

        /// <summary>
        /// Runs as async void, so SetDeveloperModePreference returns before the user answers; Yes
        /// closes the application and No only dismisses the dialog.
        /// </summary>
        private async void showForceRestartMessage()
        {
            var shouldRestartApplication = await Essentials.PageDialogService.DisplayAlertAsync(
                                                      Resources.ApplicationRestartRequired,
                                                      Resources.msgApplicationRestartRequired,
                                                      Resources.Yes,
                                                      Resources.No);

            if (shouldRestartApplication)
            {
                _closeApplicationService.CloseApplication();
            }
        }

        private bool resolveIsLogToEventLogEnabled()
        {
            return IsLogToEventLogEnabled;
        }

        private bool resolveIsVerboseLoggingEnabled()
        {
            return IsVerboseLoggingEnabled;
        }

        private bool resolveShouldHttpClientCloseConnection()
        {
            return ShouldHttpClientCloseConnection;
        }

        private bool resolveShouldLog401s()
        {
            return ShouldLog401s;
        }

        private bool resolveShouldShowErrorDetails()
        {
            return ShouldShowErrorDetails;
        }
    }
}
