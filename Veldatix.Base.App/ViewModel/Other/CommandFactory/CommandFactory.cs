/*
 * Builds Prism commands that run a user action through a lazily resolved logged method runner,
 * labelled "path.command". Each created command captures its own SemaphoreSlim and Stopwatch in
 * its closure, so throttling is per command and never shared between commands. An invocation is
 * dropped while an earlier one still holds the semaphore. It is also dropped when it comes within
 * the threshold of the last accepted run.
 */
using Veldatix.Base.App.Interface.Services;
using Prism.Commands;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Veldatix.Base.App.ViewModel.Other.CommandFactory
{
    public class CommandFactory : CommandFactoryBase
    {
        /// <summary>
        /// Milliseconds. The check uses a strict greater-than, so a second tap exactly 250 ms after
        /// the last accepted run is still dropped.
        /// </summary>
        private const int MinimalTimeBetweenExecutions = 250;

        /// <summary>
        /// Resolved on the first execution of any command rather than when the factory is built.
        /// </summary>
        private readonly Lazy<ILoggedMethodRunner> _loggedMethodRunner;

        public CommandFactory(Lazy<ILoggedMethodRunner> loggedMethodRunner)
        {
            _loggedMethodRunner = loggedMethodRunner;
        }

        public override DelegateCommand CreateCommand(string commandName, string pathName, Action action, Func<bool> canExecute)
        {
            // A count of 1 with a maximum of 1 acts as a non-queuing gate around this one command.
            var semaphore = new SemaphoreSlim(1, 1);
            var stopWatch = new Stopwatch();

            return new DelegateCommand(async () =>
            {
                // A zero timeout makes this a try-acquire: an overlapping invocation returns at
                // once instead of waiting its turn.
                var acquiredLock = await semaphore.WaitAsync(millisecondsTimeout: 0);
                if (!acquiredLock)
                {
                    return;
                }

                try
                {
                    // This check runs inside the lock. A throttled call still releases the
                    // semaphore through the finally block.
                    if (preventCommandFromExecutingTwiceWithinThreshold(stopWatch))
                    {
                        return;
                    }

                    // For example, path "OrderList" and command "Save" give the label
                    // "OrderList.Save".
                    _loggedMethodRunner.Value.ExecuteUserAction(action, pathName + Dot + commandName);
                }
                finally
                {
                    semaphore.Release();
                }
            },
            canExecute);
        }

        public override DelegateCommand<T> CreateCommand<T>(string commandName, string pathName, Action<T> action, Func<T, bool> canExecute)
        {
            var semaphore = new SemaphoreSlim(1, 1);
            var stopWatch = new Stopwatch();

            return new DelegateCommand<T>(async parameters =>
            {
                var acquiredLock = await semaphore.WaitAsync(millisecondsTimeout: 0);
                if (!acquiredLock)
                {
                    return;
                }

                try
                {
                    if (preventCommandFromExecutingTwiceWithinThreshold(stopWatch))
                    {
                        return;
                    }

                    // The parameter is captured so the runner receives a parameterless action.
                    _loggedMethodRunner.Value.ExecuteUserAction(() => action.Invoke(parameters), pathName + Dot + commandName);
                }
                finally
                {
                    semaphore.Release();
                }
            },
            canExecute);
        }

        public override DelegateCommand CreateAwaitedCommand(string commandName, string pathName, Func<Task> asyncAction, Func<bool> canExecute)
        {
            var semaphore = new SemaphoreSlim(1, 1);
            var stopWatch = new Stopwatch();

            return new DelegateCommand(async () =>
            {
                var acquiredLock = await semaphore.WaitAsync(millisecondsTimeout: 0);
                if (!acquiredLock)
                {
                    return;
                }

                try
                {
                    if (preventCommandFromExecutingTwiceWithinThreshold(stopWatch))
                    {
                        return;
                    }

                    // Awaiting here keeps the semaphore held for the whole asynchronous action, so
                    // taps made while the task is still running are discarded.
                    await _loggedMethodRunner.Value.ExecuteUserActionAsync(asyncAction, pathName + Dot + commandName);
                }
                finally
                {
                    semaphore.Release();
                }
            },
            canExecute);
        }

        public override DelegateCommand<T> CreateAwaitedCommand<T>(string commandName, string pathName, Func<T, Task> asyncAction, Func<T, bool> canExecute)
        {
            var semaphore = new SemaphoreSlim(1, 1);
            var stopWatch = new Stopwatch();

            return new DelegateCommand<T>(async parameters =>
            {
                var acquiredLock = await semaphore.WaitAsync(millisecondsTimeout: 0);
                if (!acquiredLock)
                {
                    return;
                }

                try
                {
                    if (preventCommandFromExecutingTwiceWithinThreshold(stopWatch))
                    {
                        return;
                    }

                    // The parameter is captured into a parameterless task factory. The await holds
                    // the lock until that task completes.
                    await _loggedMethodRunner.Value.ExecuteUserActionAsync(() => asyncAction.Invoke(parameters), pathName + Dot + commandName);
                }
                finally
                {
                    semaphore.Release();
                }
            },
            canExecute);
        }

        /// <summary>
        /// Returns true when the invocation must be skipped. For example, the first call starts the
        /// watch and runs. A call at 100 ms is skipped and the watch keeps running. A call at 300
        /// ms runs and restarts the watch. Skipped calls never reset the window, so it is always
        /// measured from the last accepted run.
        /// </summary>
        private static bool preventCommandFromExecutingTwiceWithinThreshold(Stopwatch stopWatch)
        {
            if (!stopWatch.IsRunning)
            {
                stopWatch.Start();
                return false;
            }

            if (stopWatch.ElapsedMilliseconds > MinimalTimeBetweenExecutions)
            {
                stopWatch.Restart();
                return false;
            }

            return true;
        }
    }
}
