/*
 * General helpers for conditional actions, stopwatch readings, exception data, stack trace cleanup
 * and running work under a SemaphoreSlim. Extra exception details live in Exception.Data under
 * AdditionalInfoKey as a string dictionary, which AdditionalInformation reads back. The
 * non-obsolete DoLockedAsync overloads funnel into the one taking a timeout and a cancellation
 * token. That overload enters the semaphore, awaits the work and releases in a finally block. The
 * older TryEnter and Release pair leaves the release to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Veldatix.Base.Shared.Model.Services
{
    public static class SystemExtensions
    {
        /// <summary>
        /// Shared with AdditionalInformation, which looks up the same key on an exception and its
        /// inner exception.
        /// </summary>
        internal const string AdditionalInfoKey = "additionalInfo";

        public static void DoIf(this bool condition, Action ifTrue, Action ifFalse = null)
        {
            if (condition)
            {
                ifTrue();
            }
            else ifFalse?.Invoke();
        }

        public static long ElapsedAndRestart(this Stopwatch stopwatch)
        {
            // Read before Restart, which zeroes the count.
            var elapsedMilliseconds = stopwatch.ElapsedMilliseconds;
            stopwatch.Restart();
            return elapsedMilliseconds;
        }

        public static long ElapsedAndStop(this Stopwatch stopwatch)
        {
            var elapsedMilliseconds = stopwatch.ElapsedMilliseconds;
            // The stopwatch keeps this reading after Stop, so later reads of Elapsed return the
            // same value.
            stopwatch.Stop();
            return elapsedMilliseconds;
        }

        public static void AddAdditionalInfo<T>(this T exception, string k, string v) where T : Exception
        {
            exception.AddAdditionalInfo(new Dictionary<string, string>
                { { k, v } });
        }

        public static void AddAdditionalInfo(this Exception exception, Dictionary<string, string> dictionary)
        {
            // With no entry yet, the passed dictionary object itself is stored, so later calls
            // merge into that caller-owned instance. An existing entry receives new keys through
            // SafeAdd, so a repeated key becomes key1.
            if (exception.Data.Contains(AdditionalInfoKey))
            {
                var additionalInfo = (Dictionary<string, string>)exception.Data[AdditionalInfoKey];
                foreach (var key in dictionary.Keys)
                {
                    additionalInfo.SafeAdd(key, dictionary[key]);
                }
            }
            else
            {
                exception.Data.Add(AdditionalInfoKey, dictionary);
            }
        }

        public static string MakeStacktraceReadable(this string exceptionTrace)
        {
            try
            {
                // Trim also strips a trailing carriage return, so CRLF traces match the filters
                // while kept lines keep theirs.
                var lines = exceptionTrace.Split('\n').ToList();
                var addIt = lines.Where(str => !shouldSkipLine(str.Trim()));
                return string.Join("\n", addIt);
            }
            catch
            {
                // Any failure, including a null trace, returns the input unchanged. Join
                // enumerates the lazy filter inside the try, so its errors land here too.
                return exceptionTrace;
            }
        }

        public static bool IsNullOrEmpty(this Guid? nullableGuid) =>
            !nullableGuid.HasValue || nullableGuid.Value == Guid.Empty;

        private static bool shouldSkipLine(string trimmed)
        {
            // Drops the marker lines and runtime frames that rethrowing after await adds, leaving
            // the other frames.
            return trimmed == "--- End of stack trace from previous location where exception was thrown ---" ||
                   trimmed.StartsWith("at System.Runtime.CompilerServices") ||
                   trimmed.StartsWith("at System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw");
        }

        [Obsolete("Use DoLockedAsync")]
        public static async Task<bool> TryEnter(this SemaphoreSlim semaphore, Action ofAfterEnterSemaphore,
            CancellationToken cancellationToken)
        {
            checkSemaphoreNull(semaphore);

            // Returns false at once when no slot is free instead of waiting. Otherwise it waits
            // and runs the callback inside, and the caller must release later.
            if (semaphore.CurrentCount == 0)
            {
                return false;
            }

            await semaphore.WaitAsync(cancellationToken);
            ofAfterEnterSemaphore?.Invoke();
            return true;
        }

        [Obsolete("Use DoLockedAsync")]
        public static Task<bool> TryEnter(this SemaphoreSlim semaphore, CancellationToken ct) =>
            TryEnter(semaphore, null, ct);

        [Obsolete("Use DoLockedAsync")]
        public static Task<bool> TryEnter(this SemaphoreSlim semaphore) =>
            TryEnter(semaphore, null, default);

        [Obsolete("Use DoLockedAsync")]
        public static void Release(this SemaphoreSlim semaphore, Action onBeforeReleaseSemaphore)
        {
            checkSemaphoreNull(semaphore);
            // The callback runs while the semaphore is still held.
            onBeforeReleaseSemaphore?.Invoke();
            semaphore.Release();
        }

        [Obsolete("change parameter order. Use DoLockedAsync(SemaphoreSlim, Func<Task>, int) instead")]
        public static async Task<bool> DoLockedAsync(this SemaphoreSlim semaphore, int timeoutInMilliseconds,
            Func<Task> asyncFunc)
        {
            // A timeout returns false without running asyncFunc. An exception from asyncFunc
            // propagates after the finally releases the semaphore.
            var semaphoreEnter = await semaphore.WaitAsync(timeoutInMilliseconds);
            if (!semaphoreEnter)
            {
                return false;
            }

            try
            {
                await asyncFunc();
                return true;
            }
            finally
            {
                semaphore.Release();
            }
        }

        public static async Task DoLockedAsync(this SemaphoreSlim semaphore, Func<Task> asyncFunc)
        {
            // Timeout.Infinite waits without limit, so the discarded result is true whenever
            // asyncFunc does not throw.
            await semaphore.DoLockedAsync(asyncFunc, Timeout.Infinite);
        }

        public static async Task<bool> DoLockedAsync(this SemaphoreSlim semaphore, Func<Task> asyncFunc,
            int timeoutInMilliseconds)
        {
            return await semaphore.DoLockedAsync(asyncFunc, timeoutInMilliseconds, CancellationToken.None);
        }

        public static async Task<bool> DoLockedAsync(this SemaphoreSlim semaphore, Func<Task> asyncFunc,
            int timeoutInMilliseconds, CancellationToken cancellationToken)
        {
            // A cancelled token makes WaitAsync throw OperationCanceledException rather than
            // return false.
            var semaphoreEnter = await semaphore.WaitAsync(timeoutInMilliseconds, cancellationToken);
            if (!semaphoreEnter)
            {
                return false;
            }

            try
            {
                await asyncFunc();
                return true;
            }
            finally
            {
                semaphore.Release();
            }
        }

        public static async Task<bool> DoLockedAsync(this SemaphoreSlim semaphore, Func<Task> asyncTask, int timoutInMilliseconds, Action onBeforeRelease, CancellationToken cancellationToken = default)
        {
            // onBeforeRelease runs in an inner finally while the semaphore is still held, even
            // when asyncTask throws, but not when the wait times out.
            return await semaphore.DoLockedAsync(async () =>
            {
                try
                {
                    await asyncTask();
                }
                finally
                {
                    onBeforeRelease?.Invoke();
                }
            }, timoutInMilliseconds, cancellationToken);

        }

        private static void checkSemaphoreNull(SemaphoreSlim semaphore)
        {
            if (semaphore == null)
            {
                throw new ArgumentNullException(nameof(semaphore));
            }
        }


    }
}
