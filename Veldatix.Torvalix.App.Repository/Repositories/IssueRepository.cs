/*
 * Deletes issues with a cascade by default: the injected children deleter removes each issue's
 * dependent records before the issue row itself is deleted. Passing cascade as false skips that
 * step. For navigation, an issue is identified by its number alone.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class IssueRepository : GeneratedIssueRepository, IIssueRepository
    {
        private readonly IChildrenDeleter<Issue> _childrenDeleter;

        public IssueRepository(ISqliteStorage storage, IChildrenDeleter<Issue> childrenDeleter) : base(storage)
        {
            _childrenDeleter = childrenDeleter;
        }

        public void Delete(Issue entity, bool cascade = true)
        {
            if (cascade)
            {
                _childrenDeleter.DeleteChildren(entity);
            }

            base.Delete(entity);
        }

        public void DeleteSet(IEnumerable<Issue> entities, bool cascade = true)
        {
            // The list is built once so that the same issues have their children removed and are
            // then handed to the base delete.
            var list = entities.ToList();
            if (cascade)
            {
                // Children are removed for every issue before any issue row is deleted.
                list.ForEach(_childrenDeleter.DeleteChildren);
            }

            base.DeleteSet(list);
        }

        /// <summary>
        /// Returns a one-element key holding the issue number.
        /// </summary>
        public object[] GetNavKey(Issue issue)
        {
            return new object[] { issue.No };
        }
    }
}
