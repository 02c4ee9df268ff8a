/*
 * Runs an async action and reports a LoadingResult. It takes either a loading-state view model or
 * a getter and setter for a bool flag.
 */
using System;
using System.Threading.Tasks;

namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public interface ILoader
    {
        Task<LoadingResult> PerformLoading(ILoadingStateViewModel vm, Func<Task> action);

        Task<LoadingResult> PerformLoading(Func<bool> getter, Action<bool> setter, Func<Task> action);
    }
}
