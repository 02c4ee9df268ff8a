/*
 * Receives flush progress: the items about to be processed, progress and exceptions per
 * IQueueItem, the start of flushing, and the time until the next cycle, while exposing a
 * flush-cycle message.
 */
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IMessageQueueProgressReporter
    {
        string FlushCycleMessage { get; }

        void ReportProgress(ProgressType progressType, IQueueItem queueItem);

        void ReportException(IQueueItem queueItem, Exception exception);

        void UpdateNextFlushCycleTime(int nextFlushCycleInMiliseconds);

        void StartFlushing();

        void ItemsToProcess(IEnumerable<IQueueItem> itemsToProcess);
    }
}
