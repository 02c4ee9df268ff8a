/*
 * Adds lookup of an IssueType by its string code, either through Get or through TryGet with an out
 * result.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedIssueTypeRepository : IRepository<IssueType>
    {
        IssueType Get(string code);
        bool TryGet(string code, out IssueType result);
    }
}
