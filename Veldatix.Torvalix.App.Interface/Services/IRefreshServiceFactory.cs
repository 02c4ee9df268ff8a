/*
 * Creates refresh services from an async refresh action, a LoadingResult callback and a page name.
 */
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using System;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IRefreshServiceFactory
    {
        IRefreshService GetRefreshService(Func<Task> refreshAction, Action<LoadingResult> onAfterRefreshAction, string pageName);
    }
}
