/*
 * Runs an async load while a busy flag is set, reporting Busy, Success or Failure. Both callable
 * overloads funnel into the getter and setter form; the view model overload binds them to
 * IsSomethingLoading. The action runs inside the logged method runner, and the flag is cleared in
 * a finally block whatever happens.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Interfaces.Other;

namespace Veldatix.Base.App.ViewModel.Other
{
    public class Loader : ILoader
    {
        private readonly ILoggedMethodRunner _loggedMethodRunner;

        public Loader(ILoggedMethodRunner loggedMethodRunner)
        {
            _loggedMethodRunner = loggedMethodRunner;
        }

        /// <summary>
        /// Marked obsolete as an error, so any call that passes the caller name explicitly no
        /// longer compiles.
        /// </summary>
        [Obsolete("Replace with call to PerformLoading(ILoadingStateViewModel vm, Func<Task> action)", true)]
        public async Task<LoadingResult> PerformLoading(ILoadingStateViewModel vm, Func<Task> action, [CallerMemberName] string caller = null)
        {
            return await PerformLoading(() => vm.IsSomethingLoading, x => vm.IsSomethingLoading = x, action);
        }

        public async Task<LoadingResult> PerformLoading(ILoadingStateViewModel vm, Func<Task> action)
        {
            return await PerformLoading(() => vm.IsSomethingLoading, x => vm.IsSomethingLoading = x, action);
        }

        [Obsolete("Replace with call to PerformLoading(Func<bool> getter, Action<bool> setter, Func<Task> action)", true)]
        public async Task<LoadingResult> PerformLoading(Func<bool> getter, Action<bool> setter, Func<Task> action, [CallerMemberName] string callerName = null)
        {
            return await PerformLoading(getter, setter, action);
        }

        public async Task<LoadingResult> PerformLoading(Func<bool> getter, Action<bool> setter, Func<Task> action)
        {
            // A load already in progress is not started again and reports Busy.
            if (getter())
            {
                return LoadingResult.Busy;
            }

            setter(true);
            try
            {
                // Stays None if the runner never invokes the delegate.
                LoadingResult result = LoadingResult.None;
                await _loggedMethodRunner.TryCatchMethodAsync(async () =>
                {
                    try
                    {
                        await action();
                        result = LoadingResult.Success;
                    }
                    catch (Exception)
                    {
                        // Failure is recorded before rethrowing, so the result is set whatever the
                        // runner then does with the exception.
                        result = LoadingResult.Failure;
                        throw;
                    }
                });
                return result;
            }
            finally
            {
                setter(false);
            }
        }
    }
}
