/*
 * Creates refresh services for pages. The shared services are injected into the factory once and
 * kept. Each call to GetRefreshService combines them with a page's own refresh delegate,
 * after-refresh callback and page name. Pages therefore need to supply only the parts that vary,
 * and each page gets its own RefreshService instance with its own loading state.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.Interface.Services;
using Prism.Services;
using System;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class RefreshServiceFactory : IRefreshServiceFactory
    {

        /// <summary>
        /// These five dependencies are shared by every RefreshService this factory creates; only
        /// the arguments to GetRefreshService differ per page.
        /// </summary>
        private readonly ILoadingStateViewModelFactory _loadingStateViewModelFactory;
        private readonly ICommandFactory _commandFactory;
        private readonly IPageDialogService _pageDialogService;
        private readonly IAuthorizationService _authorizationService;
        private readonly ILoader _loader;

        public RefreshServiceFactory(
            ILoadingStateViewModelFactory loadingStateViewModelFactory,
            ICommandFactory commandFactory,
            IPageDialogService pageDialogService,
            IAuthorizationService authorizationService,
            ILoader loader
        )
        {
            _loadingStateViewModelFactory = loadingStateViewModelFactory;
            _commandFactory = commandFactory;
            _pageDialogService = pageDialogService;
            _authorizationService = authorizationService;
            _loader = loader;
        }

        /// <summary>
        /// Each call builds a new RefreshService, so the login check in its constructor runs at
        /// that moment, and no state is shared between the services returned.
        /// </summary>
        public IRefreshService GetRefreshService(
            Func<Task> refreshAction,
            Action<LoadingResult> onAfterRefreshAction,
            string pageName
        ) =>
            new RefreshService(
                loadingStateViewModelFactory: _loadingStateViewModelFactory,
                commandFactory: _commandFactory,
                pageDialogService: _pageDialogService,
                authorizationService: _authorizationService,
                loader: _loader,
                refreshAction: refreshAction,
                onAfterRefreshAction: onAfterRefreshAction,
                pageName: pageName
            );

    }

}
