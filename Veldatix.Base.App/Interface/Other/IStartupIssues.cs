/*
 * Holds startup issues split into persistent and dismissable lists of issue-and-text pairs. It can
 * add or remove an issue, check for one and clear the dismissable list.
 */
using Veldatix.Base.App.Interface.Enums;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IStartupIssues
    {
        List<KeyValuePair<StartupIssue, string>> PersistentIssues { get; }
        List<KeyValuePair<StartupIssue, string>> DismissableIssues { get; }

        bool HasIssue(StartupIssue issue);

        void Add(StartupIssue issue);

        void Remove(StartupIssue issue);

        void ClearDismissable();
    }
}
