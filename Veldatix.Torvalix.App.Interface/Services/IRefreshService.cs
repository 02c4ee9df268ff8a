/*
 * Contract exposing a refresh command, whether a refresh is running, and a loading-state view
 * model.
 */
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Commands;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IRefreshService
    {
        DelegateCommand RefreshCommand { get; }

        bool IsRefreshing { get; }

        ILoadingStateViewModel LoadingStateViewModel { get; }
    }
}
