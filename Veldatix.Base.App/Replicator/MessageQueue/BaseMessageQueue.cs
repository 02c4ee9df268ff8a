using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Services;
using Microsoft.AppCenter;
using Prism.Services;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    /// <summary>
    /// Base for the replication queues. A background loop flushes every
    /// FlushLoopDelayInMilliSeconds, and FlushQueue runs only one flush at a time across all
    /// instances of the same concrete type.
    /// </summary>
    public abstract class BaseMessageQueue : IMessageQueue
    {
        private readonly INetworkConnectivityChecker _networkConnectivityChecker;
        private readonly IDeviceService _deviceService;
        private readonly SemaphoreSlim _flushSemaphore;
        /// <summary>
        /// Logged as "queueid" so log lines from separate instances that share one flush semaphore
        /// can be told apart.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();
        private readonly object _startStopLock = new object();

        private static readonly object _semaphoreDictionaryLock = new object();
        /// <summary>
        /// Holds one semaphore per concrete queue type, shared by every instance of that type and
        /// never removed.
        /// </summary>
        private static readonly Dictionary<Type, SemaphoreSlim> _semaphoreDictionary = new Dictionary<Type, SemaphoreSlim>();

        private CancellationTokenSource _cancellationTokenSource;
        private CancellationTokenSource _cancellationTokenSourceDelay;
        private Task _flushLoopTask;
        private bool _stopCalled;

        /// <summary>
        /// Delay between flushes in milliseconds
        /// </summary>
        internal virtual int FlushLoopDelayInMilliSeconds { get; set; } = 15000;

        protected IAuthorizationService AuthorizationService { get; }

        protected ILoggerService LoggerService { get; }

        protected INotificationService NotificationService { get; }

        protected IMessageQueueProgressReporter MessageQueueProgressReporter { get; }

        protected BaseMessageQueue(INetworkConnectivityChecker networkConnectivityChecker,
                                   INotificationService notificationService,
                                   ILoggerService loggerService,
                                   IAuthorizationService authorizationService,
                                   IMessageQueueProgressReporter messageQueueProgressReporter,
                                   IDeviceService deviceService)
        {
            _networkConnectivityChecker = networkConnectivityChecker;
            NotificationService = notificationService;
            LoggerService = loggerService;
            AuthorizationService = authorizationService;
            MessageQueueProgressReporter = messageQueueProgressReporter;
            _deviceService = deviceService;
            // Taken from the shared dictionary, so two instances of the same subclass never flush
            // at once.
            _flushSemaphore = getOrCreateSemaphore();
        }

        /// <summary>
        /// Adds the specified Entity to the queue to wait to be sent to the server.
        /// </summary>
        /// <param name="companyName">Company name for the queue</param>
        /// <param name="entity">Entity that should be sent to the server, typically a Domain Entity</param>
        /// <param name="command">Specifies what action to take upon the entity.</param>
        public abstract void AddToQueue(string companyName, ModelBase entity, string command, string transactionId = "");

        public abstract void AddToQueue(string companyName, ModelBase entity, string command, Guid correlationId, string transactionId = "");

        /// <summary>
        /// Adds multiple entities to the queue, normaly more than one entity will make up a transaction.
        /// Either all or non of the entities will be committed to the database.
        /// </summary>
        /// <param name="companyName">Company name for the queue</param>
        /// <param name="entities">List of Entities that should be sent to the server, typically a Domain Entity</param>
        /// <param name="command">Specifies what action to take upon the entity. Create, Modify or Delete</param>
        /// <param name="transactionId">Set this field optionally if you want to specify the transaction id that will be used for this queue item.</param>
        public abstract void AddToQueue(string companyName, IEnumerable<ModelBase> entities, string command, string transactionId = "");

        public virtual void AddToQueue(IEnumerable<ModelBase> entities, string command, string transactionId = "")
        {
            AddToQueue(string.Empty, entities, command, transactionId);
        }

        public virtual void AddToQueue(ModelBase entity, string command, string transactionId = "")
        {
            AddToQueue(string.Empty, entity, command, transactionId);
        }

        public abstract bool QueueContains(ModelBase entity);

        /// <summary>
        /// Attempts to send any Entites that's currently in the queue to the replicator.
        /// </summary>
        public async Task FlushQueue()
        {
            // Waits at most 30 seconds. If another flush still holds the semaphore, this call
            // returns without flushing.
            var gotLock = await _flushSemaphore.WaitAsync(TimeSpan.FromSeconds(30));

            if(!gotLock)
            {
                return;
            }

            try
            {
                await FlushQueueWithinSemaphore();
            }
            finally
            {
                // Released in finally so a throwing flush does not block every later flush of this
                // queue type.
                _flushSemaphore.Release();
            }
        }

        /// <summary>
        /// Starts the replication loop that flushes the queue every X seonds
        /// </summary>
        public void StartFlushLoop(bool initialStart = false)
        {
            lock (_startStopLock)
            {
                // An initial start is ignored once StopFlushLoop has run. A call without the flag
                // still starts the loop.
                if (initialStart && _stopCalled)
                {
                    return;
                }

                LogQueueEvent("StartFlushLoop");
                // Fresh token sources on every start. flushLoop reads these fields on each pass,
                // so a loop that is still running picks them up too.
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationTokenSourceDelay = new CancellationTokenSource();

                if (_flushLoopTask == null || _flushLoopTask.IsCompleted)
                {
                    _flushLoopTask = new Task(flushLoop);
                }

                // A loop task that is still running is left alone rather than started a second
                // time.
                if (_flushLoopTask.Status != TaskStatus.Created)
                {
                    return;
                }

                _flushLoopTask.Start();
            }
        }

        /// <summary>
        /// Stops the replication loop that flushes the queue every X seonds
        /// </summary>
        public void StopFlushLoop()
        {
            lock (_startStopLock)
            {
                // Makes later calls with initialStart set return without starting.
                _stopCalled = true;
                LogQueueEvent("StopFlushLoop");
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSourceDelay?.Cancel();

                // Spins until the loop task ends, holding the lock meanwhile. The caller therefore
                // blocks until any flush in progress has finished.
                while (_flushLoopTask != null && !_flushLoopTask.IsCompleted)
                {
                }
            }
        }
        
        /// <summary>
        /// Forces the queue to flush now (if it is running)
        /// </summary>
        public void ForceFlush()
        {
            lock (_startStopLock)
            {
                // Cancelling only the delay source ends the current wait early, so the loop runs
                // another pass at once. The new source lets the following wait run its full
                // length.
                _cancellationTokenSourceDelay?.Cancel();
                _cancellationTokenSourceDelay = new CancellationTokenSource();
            }
        }

        protected abstract Task FlushQueueWithinSemaphore();

        private void flushLoop()
        {
            LogQueueEvent("flushLoop");
            // Runs on its own task, so blocking on Result and Wait here does not hold up the
            // caller of StartFlushLoop.
            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                // Without a connection or a valid login the pass is skipped, and the loop just
                // waits again.
                if (_networkConnectivityChecker.InternetConnectionAvailable() &&
                    AuthorizationService.IsAuthorizationStillValid().Result == LoginCheckStatus.Valid)
                {
                    MessageQueueProgressReporter.StartFlushing();
                    FlushQueue().Wait();
                }

                // A cancelled delay throws. The exception is swallowed so the loop goes back to
                // checking _cancellationTokenSource. With the default of 15000 the loop waits 15 s
                // between passes.
                try
                {
                    MessageQueueProgressReporter.UpdateNextFlushCycleTime(FlushLoopDelayInMilliSeconds);
                    Task.Delay(FlushLoopDelayInMilliSeconds, _cancellationTokenSourceDelay.Token).Wait(_cancellationTokenSourceDelay.Token);
                }
                catch (Exception) { }
            }
        }

        protected virtual void PostNotification(string notificationTitle, string notificationMessage)
        {
            // Queued on the main thread, so this method returns before the notification is shown.
            _deviceService.BeginInvokeOnMainThread(() =>
            {
                NotificationService.ShowNotification(notificationTitle, notificationMessage);
            });
        }

        protected void LogQueueEvent(string methodname)
        {
            // taskId stays empty until a loop task has been created.
            var logEvent = new LogEvent(LogEventName.Queue, new AdditionalInformation().AddMessage($"{GetType().Name}.{methodname}").AddInformation("taskId", $"{_flushLoopTask?.Id}").AddInformation("queueid", _id.ToString()), LogLevel.Verbose);
            LoggerService.Log(logEvent);
        }

        private SemaphoreSlim getOrCreateSemaphore()
        {
            lock (_semaphoreDictionaryLock)
            {
                if(_semaphoreDictionary.TryGetValue(this.GetType(), out var semaphore))
                {
                    return semaphore;
                }

                var semaphoreSlim = new SemaphoreSlim(1, 1);
                _semaphoreDictionary.Add(this.GetType(), semaphoreSlim);
                return semaphoreSlim;
            }
        }
    }
}
