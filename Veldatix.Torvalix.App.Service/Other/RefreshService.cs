/*
 * Turns a page's refresh delegate into a bindable command with loading state and a login guard.
 * The constructor gets a loading state view model for the page name and wraps the refresh in an
 * awaited command. When the command runs, refresh passes the work to the loader, which tracks it
 * on that view model. IsRefreshing is raised for the duration of the delegate. The resulting
 * LoadingResult is then handed to the optional callback. If login is not valid when the command is
 * built, the command shows a not-logged-in alert instead of refreshing.
 */
using System;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Services;
using System.Threading.Tasks;

using Veldatix.Base.App.Interface.Services;

using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;

using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.Service.Other
{

    public sealed class RefreshService : 
        BindableBase, 
        IRefreshService
    {
        #region Variables

        /// <summary>
        /// Backing field for IsRefreshing; it is true only while the injected refresh delegate is
        /// running.
        /// </summary>
        private bool _isRefreshing;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private readonly IPageDialogService _pageDialogService;
        private readonly IAuthorizationService _authorizationService;
        private readonly ILoader _loader;

        /// <summary>
        /// Page-supplied work that refresh awaits inside the loader; the service does not inspect
        /// what it loads.
        /// </summary>
        private readonly Func<Task> _refreshAction;
        /// <summary>
        /// Optional callback; refresh invokes it with the loader's result only when it is not null.
        /// </summary>
        private readonly Action<LoadingResult> _onAfterRefreshAction;

        #endregion

        #region Constructors

        public RefreshService(
            ILoadingStateViewModelFactory loadingStateViewModelFactory,
            ICommandFactory commandFactory,
            IPageDialogService pageDialogService,
            IAuthorizationService authorizationService,
            ILoader loader,
            Func<Task> refreshAction,
            Action<LoadingResult> onAfterRefreshAction,
            string pageName
        )
        {
            _pageDialogService = pageDialogService;
            _authorizationService = authorizationService;
            _loader = loader;

            _refreshAction = refreshAction;
            _onAfterRefreshAction = onAfterRefreshAction;

            // The page name selects which loading state view model this service reports to and
            // disables in showNotLoggedIn.
            LoadingStateViewModel = loadingStateViewModelFactory.GetLoadingStateViewModel(pageName);
            // ifLoggedIn runs here, once, so the login check decides at construction time whether
            // the command refreshes or only alerts.
            RefreshCommand = commandFactory.CreateAwaitedCommand(ifLoggedIn(refresh));
        }

        #endregion

        #region Accessors

        public DelegateCommand RefreshCommand { get; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            // SetProperty raises a change notification only when the value actually changes, which
            // lets bound views react to the flag.
            private set => SetProperty(ref _isRefreshing, value);
        }

        public ILoadingStateViewModel LoadingStateViewModel { get; }

        #endregion

        #region Methods

        private async Task refresh()
        {
            // The loader receives both the view model and the work, so it can report loading
            // progress and produce the LoadingResult.
            LoadingResult loadingResult = await _loader.PerformLoading(
                 vm: LoadingStateViewModel,
                 action: async () =>
                 {
                     // The refresh runs on a thread-pool task; IsRefreshing is therefore set from
                     // that task rather than the caller's thread.
                     await Task.Run(async () =>
                     {
                         try
                         {
                             IsRefreshing = true;
                             await _refreshAction();
                         }
                         finally
                         {
                             // Placed in finally so the flag drops back to false even when the
                             // refresh delegate throws.
                             IsRefreshing = false;
                         }
                     });
                 }
            );

            // Runs after loading has finished, whatever the result, so the page can react to
            // success or failure.
            _onAfterRefreshAction?.Invoke(loadingResult);
        }

        /// <summary>
        /// Returns either the given delegate unchanged or showNotLoggedIn, based on loginIsValid at
        /// the moment of the call.
        /// </summary>
        private Func<Task> ifLoggedIn(Func<Task> taskToDelegate) =>
            loginIsValid
                ? taskToDelegate
                : showNotLoggedIn;

        /// <summary>
        /// Blocks on the authorization check's Result and treats any status other than Valid as not
        /// logged in.
        /// </summary>
        private bool loginIsValid =>
            _authorizationService.IsAuthorizationStillValid().Result == LoginCheckStatus.Valid;

        private async Task showNotLoggedIn()
        {
            // Clears the loading indicator before the alert, so the page does not stay marked as
            // loading.
            LoadingStateViewModel.IsSomethingLoading = false;
            await _pageDialogService.DisplayAlertAsync(_res.Message, _res.msgYouAreNotLoggedInPleaseDoSo, _res.OK);
        }

        #endregion

    }

}
