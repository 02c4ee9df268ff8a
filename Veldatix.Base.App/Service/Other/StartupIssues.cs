/*
 * Tracks startup issues in two lists, chosen by issue kind. CannotChangeLogin and
 * CannotChangeProxy go to the dismissable list; MustLogin and MustAskLink go to the persistent
 * list. Adding or removing a persistent issue also shows or removes a notification, matched by the
 * issue's localized text. Each issue is held at most once, and MustLogin is refused while
 * MustAskLink is present. ClearDismissable empties only the dismissable list.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Localization;

namespace Veldatix.Base.App.Service.Other
{
    public class StartupIssues: IStartupIssues
    {
        public List<KeyValuePair<StartupIssue, string>> PersistentIssues { get; } = 
            new List<KeyValuePair<StartupIssue, string>>();

        public List<KeyValuePair<StartupIssue, string>> DismissableIssues { get; } = 
            new List<KeyValuePair<StartupIssue, string>>();

        private readonly INotificationService _notificationService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;


        public StartupIssues(INotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        public void Add(StartupIssue issue)
        {
            var issueList = getIssueTypeList(issue);

            // Skipping duplicates also keeps a persistent issue from showing a second
            // notification.
            if (isIssueNotAllowed(issueList, issue))
            {
                return;
            }
            
            var issueString = _res.Get(issue);

            issueList.Add(new KeyValuePair<StartupIssue, string>(issue, issueString));

            // A reference comparison: only additions to the persistent list raise a notification.
            if (issueList == PersistentIssues)
            {
                _notificationService.ShowNotification(_res.Info, issueString, true);
            }
        }
        
        public bool HasIssue(StartupIssue issue)
        {
            return getIssueTypeList(issue).Any(i => i.Key == issue);
        }

        /// <summary>
        /// Example: if MustAskLink is present, Add(MustLogin) is ignored. Adding them in the
        /// opposite order keeps both.
        /// </summary>
        private bool isIssueNotAllowed(IEnumerable<KeyValuePair<StartupIssue, string>> list, StartupIssue issue)
        {
            var issueAlreadyExists = list.Any(i =>
                i.Key == issue ||
                (i.Key == StartupIssue.MustAskLink && issue == StartupIssue.MustLogin));

            return issueAlreadyExists;
        }

        public void Remove(StartupIssue issue)
        {
            var list = getIssueTypeList(issue);

            // Removing an issue that is not present does nothing.
            if (list.All(i => i.Key != issue))
            {
                return;
            }

            var issueKeyValue = list.FirstOrDefault(i => i.Key == issue);
            var issueString = issueKeyValue.Value;

            list.Remove(issueKeyValue);

            if (list == PersistentIssues)
            {
                // The notification is removed by the same localized text that was passed when it
                // was shown.
                _notificationService.RemoveNotification(issueString);
            }
        }

        public void ClearDismissable()
        {
            DismissableIssues.Clear();
        }


        /// <summary>
        /// Any StartupIssue value other than the four listed here leaves the result null.
        /// </summary>
        private List<KeyValuePair<StartupIssue, string>> getIssueTypeList(StartupIssue issue)
        {
            List<KeyValuePair<StartupIssue, string>> outputIssueList = null;

            switch (issue)
            {
                case StartupIssue.CannotChangeLogin:
                case StartupIssue.CannotChangeProxy:
                    outputIssueList = DismissableIssues;
                    break;

                case StartupIssue.MustLogin:
                case StartupIssue.MustAskLink:
                    outputIssueList = PersistentIssues;
                    break;
            }

            return outputIssueList;
        }
    }
}
