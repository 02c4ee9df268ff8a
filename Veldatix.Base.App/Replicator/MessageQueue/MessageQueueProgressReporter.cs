/*
 * Tracks the send state of message-queue items for display and counts down to the next flush.
 * Batches and progress reports are marshalled onto the main thread through the device service and
 * then applied to QueueItems, where each item is matched by its Idx and added on first sight. A
 * timer built in the constructor lowers _flushCycleInSeconds and rewrites FlushCycleMessage on
 * each tick. UpdateNextFlushCycleTime sets the count and starts the timer, and StartFlushing stops
 * it. The RemoveQueueItem command deletes an item through the repository.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    public class MessageQueueProgressReporter : BindableBase, IMessageQueueProgressReporter
    {
        private readonly IQueueItemRepository _queueItemRepository;
        private readonly Timer _timer;
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Seconds left until the next flush; set by UpdateNextFlushCycleTime and lowered by one on
        /// each timer tick.
        /// </summary>
        private int _flushCycleInSeconds;
        private string _flushCycleMessage;
        private readonly EmbeddedResources? _resources = EmbeddedResources.Instance;
        public ObservableCollection<QueueItemStatus> QueueItems { get; } = new ObservableCollection<QueueItemStatus>();

        public MessageQueueProgressReporter(IQueueItemRepository queueItemRepository, IDeviceService deviceService)
        {
            _queueItemRepository = queueItemRepository;
            _deviceService = deviceService;
            RemoveQueueItem = new DelegateCommand<QueueItemStatus>(removeQueueItem);
            // Each tick lowers the counter by one and formats it with two digits, so a count of 5
            // shows "04" after one tick.
            _timer = new Timer(deviceService)
            {
                Interval = 1000,
                CallBack = () =>
                {
                    _flushCycleInSeconds--;
                    FlushCycleMessage = $"{_resources.NextFlushCycle} {_flushCycleInSeconds:00}";
                }
            };
        }

        public string FlushCycleMessage
        {
            get { return _flushCycleMessage; }
            set { SetProperty(ref _flushCycleMessage, value); }
        }

        public DelegateCommand<QueueItemStatus> RemoveQueueItem { get; }

        public void ItemsToProcess(System.Collections.Generic.IEnumerable<IQueueItem> itemsToProcess)
        {
            _deviceService.BeginInvokeOnMainThread(() => { this.itemsToProcess(itemsToProcess); });
        }

        public void ReportProgress(ProgressType progressType, IQueueItem queueItem)
        {
            _deviceService.BeginInvokeOnMainThread(() => { receivedProgress(progressType, queueItem); });
        }

        public void ReportException(IQueueItem queueItem, Exception exception)
        {
            // Runs on the caller's thread, unlike ItemsToProcess and ReportProgress; an unknown
            // item is added with RetryCount 0, which the increment below raises to 1.
            var queueItemStatus = QueueItems.FirstOrDefault(x => x.QueueItem.Idx == queueItem.Idx);

            if (queueItemStatus == null)
            {
                queueItemStatus = new QueueItemStatus {QueueItem = queueItem, RetryCount = 0};
                QueueItems.Add(queueItemStatus);
                RaisePropertyChanged(nameof(QueueItems));
            }

            queueItemStatus.Progress = ProgressType.Error;
            queueItemStatus.RetryCount++;
            queueItemStatus.Exception = exception;
        }

        public void StartFlushing()
        {
            // Stops the countdown while the flush runs; the fixed text here does not come from the
            // localized resources.
            _timer?.Stop();
            FlushCycleMessage = "Started flushing";
        }

        public void UpdateNextFlushCycleTime(int nextFlushCycleInMiliseconds)
        {
            // Integer division drops the remainder: 4500 ms gives 4 seconds, and the message ends
            // in "04".
            _flushCycleInSeconds = nextFlushCycleInMiliseconds / 1000;
            FlushCycleMessage = $"{_resources.NextFlushCycle} {_flushCycleInSeconds:00}";
            // Only the timer start is marshalled to the main thread; the counter and message are
            // set on the calling thread.
            _deviceService.BeginInvokeOnMainThread(() => { _timer.Start(); });
        }

        private void itemsToProcess(System.Collections.Generic.IEnumerable<IQueueItem> queueItems)
        {
            foreach (var queueItem in queueItems)
            {
                // A known item is being sent again, so its retry count rises and it goes back to
                // InQueue; a new item starts as Sending with no retries.
                var queueItemStatus = QueueItems.FirstOrDefault(x => x.QueueItem.Idx == queueItem.Idx);

                if (queueItemStatus != null)
                {
                    queueItemStatus.RetryCount++;
                    queueItemStatus.Progress = ProgressType.InQueue;
                }
                else
                {
                    var newQueueItemStatus = new QueueItemStatus {Progress = ProgressType.Sending, QueueItem = queueItem, RetryCount = 0};
                    QueueItems.Add(newQueueItemStatus);
                }
            }

            // Raises one property-changed notification for the whole batch, after all additions.
            RaisePropertyChanged(nameof(QueueItems));
        }

        private void receivedProgress(ProgressType progressType, IQueueItem queueItem)
        {
            var queueItemStatus = QueueItems.FirstOrDefault(x => x.QueueItem.Idx == queueItem.Idx);

            if (queueItemStatus == null)
            {
                queueItemStatus = new QueueItemStatus {Progress = ProgressType.None, QueueItem = queueItem, RetryCount = 0};
                QueueItems.Add(queueItemStatus);
                RaisePropertyChanged(nameof(QueueItems));
            }

            // Only None, Success and Removed are handled; any other value, including Error,
            // InQueue and Sending, throws, and by then an unknown item has already been added with
            // None.
            switch (progressType)
            {
                case ProgressType.None:
                case ProgressType.Success:
                    queueItemStatus.Progress = progressType;
                    break;
                case ProgressType.Removed:
                    QueueItems.Remove(queueItemStatus);
                    RaisePropertyChanged(nameof(QueueItems));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(progressType), progressType, null);
            }
        }

        private void removeQueueItem(QueueItemStatus queueItemStatus)
        {
            // Deletes only the stored item; QueueItems is left unchanged, and an entry leaves the
            // list only when Removed is reported through ReportProgress.
            _queueItemRepository.Delete((queueItemStatus.QueueItem as QueueItem)!);
        }
    }
}
