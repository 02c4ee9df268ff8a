/*
 * Shows a popup listing optional common-data items and lets the user pull common data or app
 * features through the main replicator. On navigation it checks that authorization is still valid.
 * If it is not, it alerts the user and goes back; otherwise it pulls app features only when none
 * are stored and fills the bound collection from the replicator. Each of the two commands has its
 * own busy flag to block re-entry, and both drive the shared activity indicator. Pulling common
 * data closes the popup afterwards, while pulling app features reloads the list in place.
 */
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class CommonDataItemsPopupPageViewModel : PopupBasePageViewModel, INavigatedAware, IPullToRefreshAware
    {
        /// <summary>
        /// Wrapped in Lazy, so the replicator is created on the first Value access during
        /// navigation or a command, not when the view model is built.
        /// </summary>
        private readonly Lazy<IMainReplicator> _lazyMainReplicator;
        private readonly IAppFeatureRepository _appFeatureRepository;
        private readonly INavigationService _navigationService;
        private readonly IAuthorizationService _authorizationService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ObservableCollection<ICommonDataItem> CommonDataItemViewModels { get; } =
            new ObservableCollection<ICommonDataItem>();

        public CommonDataItemsPopupPageViewModel(IViewModelEssentials essentials,
            Lazy<IMainReplicator> lazyMainReplicator, IAppFeatureRepository appFeatureRepository,
            INavigationService navigationService, IAuthorizationService authorizationService) : base(essentials,
            navigationService)
        {
            _lazyMainReplicator = lazyMainReplicator;
            _appFeatureRepository = appFeatureRepository;
            _navigationService = navigationService;
            _authorizationService = authorizationService;
            // The popup hides pull-to-refresh; data is fetched only through the two commands.
            IsPullToRefreshVisible = false;
            GetCommonDataCommand = essentials.CommandFactory.CreateAwaitedCommand(GetCommonDataAsync);
            GetAppFeaturesCommand = essentials.CommandFactory.CreateAwaitedCommand(getAppFeaturesAsync);
        }

        public DelegateCommand GetCommonDataCommand { get; set; }
        public DelegateCommand GetAppFeaturesCommand { get; set; }

        public override string Title => _res.CommonData;

        /// <summary>
        /// Re-entry guard for GetCommonDataAsync. Unlike the app-features flag, it is not exposed
        /// as a bindable property.
        /// </summary>
        private bool _isGetCommonDataBusy;
        private bool _isGetAppFeaturesBusy;

        public bool IsGetAppFeaturesBusy
        {
            get => _isGetAppFeaturesBusy;
            set => SetProperty(ref _isGetAppFeaturesBusy, value);
        }

        private bool _isPullToRefreshVisible;
        private bool _isActivityIndicatorRunning;

        public bool IsActivityIndicatorRunning
        {
            get => _isActivityIndicatorRunning;
            set => SetProperty(ref _isActivityIndicatorRunning, value);
        }

        public bool IsPullToRefreshVisible
        {
            get => _isPullToRefreshVisible;
            set => SetProperty(ref _isPullToRefreshVisible, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        #pragma warning disable 4014
            // The Prism callback is synchronous, so the async work starts without being awaited
            // and warning 4014 is suppressed for this call.
            OnNavigatedToAsync(parameters);
        #pragma warning restore 4014
        }

        internal async Task OnNavigatedToAsync(INavigationParameters parameters)
        {
            await Essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                var loginCheckResult = await _authorizationService.IsAuthorizationStillValid();
                // Any status other than Valid shows the alert, goes back and returns early, so the
                // list is never loaded for an unauthorized user.
                if (loginCheckResult != Model.Enums.LoginCheckStatus.Valid)
                {
                    await Essentials.PageDialogService.DisplayAlertAsync(_res.Warning,
                        _res.msgPleaseLogin, _res.OK);
                    await _navigationService.GoBackAsync();
                    return;
                }

                // Pulls only when the repository is empty, so later visits with stored features
                // make no replicator call here.
                if (!_appFeatureRepository.FindAll().Any())
                {
                    await _lazyMainReplicator.Value.PullAppFeaturesAsync();
                }

                reloadViewModels();
            });
        }

        private void reloadViewModels()
        {
            // Clearing first makes each reload replace the list instead of appending duplicates.
            CommonDataItemViewModels.Clear();
            var model = _lazyMainReplicator.Value.GetOptionalCommonDataItems();
            foreach (var item in model)
            {
                CommonDataItemViewModels.Add(item);
            }
        }

        internal async Task GetCommonDataAsync()
        {
            // A second tap while a pull is running returns at once without starting another pull.
            if (_isGetCommonDataBusy)
            {
                return;
            }

            // The chained assignment sets both the busy flag and the indicator to true in one
            // step.
            IsActivityIndicatorRunning = _isGetCommonDataBusy = true;

            await Essentials.LoggedMethodRunner.TryCatchMethodAsync(async () =>
            {
                await _lazyMainReplicator.Value.PullCommonDataAsync(false);
            });

            // Both flags are reset after the wrapped pull returns, and only then does the popup
            // close.
            IsActivityIndicatorRunning = _isGetCommonDataBusy = false;
            await _navigationService.GoBackAsync();
        }

        private async Task getAppFeaturesAsync()
        {
            if (IsGetAppFeaturesBusy)
            {
                return;
            }

            // The parenthesised assignment sets the busy flag and yields true, so the indicator
            // depends only on the platform. On UWP it becomes true; on any other platform it stays
            // false while the pull runs.
            IsActivityIndicatorRunning = (IsGetAppFeaturesBusy = true) &&
                                         Essentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;

            await Essentials.LoggedMethodRunner.TryCatchMethodAsync(_lazyMainReplicator.Value.PullAppFeaturesAsync);

            IsActivityIndicatorRunning = IsGetAppFeaturesBusy = false;
            // The list is rebuilt after the pull so that newly pulled features appear without
            // leaving the popup.
            reloadViewModels();
        }
    }
}
