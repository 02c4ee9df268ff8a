/*
 * Wraps an IQueueItem with its latest Exception, progress and retry count for data binding.
 * Prism's SetProperty raises PropertyChanged only when a value actually changes, and ToString
 * gives the exception text or an empty string.
 */
using System;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Mvvm;

namespace Veldatix.Base.App.Model.Models
{
    public class QueueItemStatus : BindableBase
    {
        /// <summary>
        /// QueueItem is a plain auto-property, so replacing it raises no change notification.
        /// </summary>
        public IQueueItem QueueItem { get; set; }
        public Exception Exception { get => _exception; set => SetProperty(ref _exception, value); }
        public ProgressType Progress { get => _progress; set => SetProperty(ref _progress, value); }

        public int RetryCount { get => _retryCount; set => SetProperty(ref _retryCount, value); }
        private Exception _exception;
        private ProgressType _progress;
        private int _retryCount;
        
        public override string ToString()
        {
            return Exception?.ToString() ?? string.Empty;
        }
    }
}
