/*
 * Combines the generated, base and Torvalix repositories for Issue and adds Delete and DeleteSet,
 * whose cascade flag is true unless the caller passes false.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IIssueRepository : IGeneratedIssueRepository,
        IRepository<Issue>, ITorvalixRepository<Issue>
    {
        void Delete(Issue entity, bool cascade = true);
        void DeleteSet(IEnumerable<Issue> entities, bool cascade = true);
    }
}
