/*
 * Holds pending startup issues in order, without duplicates, and publishes a NotificationReceived
 * event for the issue at the head. A consumer claims the head with IssueInProgress, which blocks
 * further raises and stamps the issue. The consumer later removes it with DeQueue or
 * DeleteFromQueue; until then the timer re-raises the head every retry interval. An issue claimed
 * within the postpone interval is not raised again, and the issues behind it wait, because only
 * the head is considered. Nothing is queued or raised until Enable or Reset is called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Enums;
using Prism.Events;
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Service.Other
{
    public class NotificationQueue : INotificationQueue
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimer _timer;
        private Queue<StartupIssue> _queue = new Queue<StartupIssue>();
        private bool _issueInProcess;
        private bool _enabled;
        /// <summary>
        /// Records when each issue was last claimed. Entries survive DeQueue, so a re-queued issue
        /// is still held back for the postpone interval; only Reset clears them.
        /// </summary>
        private readonly Dictionary<StartupIssue, DateTime> _handledIssues = new Dictionary<StartupIssue, DateTime>();
        private readonly object _syncLock = new object();

        private int _retryRaiseIntervalInMilliseconds = 3000;
        private int _posponeRaiseIntervalInMilliseconds = 120_000;

        public NotificationQueue(IEventAggregator eventAggregator, ITimer timer)
        {
            _eventAggregator = eventAggregator;
            _timer = timer;
            _timer.Interval = _retryRaiseIntervalInMilliseconds;
            _timer.CallBack = raiseNotificationEvent;
        }

        public void DeleteFromQueue(StartupIssue issues)
        {
            lock (_syncLock)
            {                
                if (_queue.Any())
                {
                    if (_queue.Peek() == issues)
                    {
                        DeQueue();
                    }
                    else if (_queue.Contains(issues))
                    {
                        // Rebuilds the queue without the issue, keeping the order of the rest;
                        // removing a non-head issue leaves the in-process flag unchanged.
                        _queue = new Queue<StartupIssue>(_queue.Where(si => si != issues));
                    }                    
                }
            }
        }

        public void Enable()
        {
            lock (_syncLock)
            {
                _enabled = true;
            }
        }
        public void Reset()
        {
            lock (_syncLock)
            {
                _timer.Stop();
                _queue.Clear();
                _issueInProcess = false;
                _handledIssues.Clear();
                Enable();
            }
        }
        public bool DeQueue()
        {
            lock (_syncLock)
            {
                var returnValue = false;
                if (_queue.Any())
                {
                    _queue.Dequeue();
                    _issueInProcess = false;
                    returnValue = true;
                }

                if (!_queue.Any())
                {
                    _timer.Stop();
                }

                return returnValue;
            }
        }
        
        public void EnQueue(StartupIssue issues, bool doDelay = false)
        {
            if (!_enabled)
            {
                return;
            }
            
            lock (_syncLock)
            {
                // With doDelay the timer is restarted and the first raise waits for a tick;
                // otherwise the timer starts only if it is idle and the event is raised at once.
                if (doDelay || !_timer.IsEnabled)
                {
                    _timer.Start();
                }

                // An issue already waiting is ignored, so it is never listed twice.
                if (!_queue.Contains(issues))
                {
                    _queue.Enqueue(issues);
                    if (!doDelay)
                    {
                        raiseNotificationEvent();
                    }
                }
            }
        }

        private bool isRaiseEventAllowed(StartupIssue issue)
        {
            var returnValue = true;

            if (_handledIssues.TryGetValue(issue, out var timestamp))
            {
                // Example with the default 120000 ms: for an issue claimed at 10:00:00, a tick at
                // 10:01:00 gives 60000 and is suppressed, while a tick at 10:02:01 raises it.
                returnValue = (DateTime.Now - timestamp).TotalMilliseconds > _posponeRaiseIntervalInMilliseconds;
            }

            return returnValue;
        }

        private void raiseNotificationEvent()
        {
            if (!_enabled)
            {
                return;
            }

            lock (_syncLock)
            {
                if (!_issueInProcess && _queue.Any())
                {
                    var issue = _queue.Peek();
                    if (isRaiseEventAllowed(issue))
                    {
                        _eventAggregator.GetEvent<NotificationReceived>().Publish(issue);
                    }
                }
            }
        }

        public bool IssueInProgress()
        {
            lock (_syncLock)
            {
                if (_issueInProcess)
                {
                    return true;
                }

                _issueInProcess = true;
                // Expects a non-empty queue; Peek throws InvalidOperationException when it is
                // empty.
                var issue = _queue.Peek();
                _handledIssues[issue] = DateTime.Now;
                return false;
            }
        }

        internal void SetIntervals(int retryInterval, int posponeInterval)
        {
            _retryRaiseIntervalInMilliseconds = retryInterval;
            _posponeRaiseIntervalInMilliseconds = posponeInterval;
            _timer.Interval = retryInterval;
        }
    }
}
