/*
 * Queue of startup issues: enqueue with an optional delay, dequeue, delete, reset and enable, plus
 * a check for whether an issue is in progress.
 */
using Veldatix.Base.App.Interface.Enums;

namespace Veldatix.Base.App.Interface.Other
{
    public interface INotificationQueue
    {
        bool DeQueue();

        void DeleteFromQueue(StartupIssue issues);

        void Reset();

        void Enable();

        void EnQueue(StartupIssue issues, bool doDelay = false);

        bool IssueInProgress();
    }
}
