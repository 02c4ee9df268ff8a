/*
 * Adds nothing to the generated issue type repository; it only passes storage through and exposes
 * the IIssueTypeRepository interface.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class IssueTypeRepository : GeneratedIssueTypeRepository, IIssueTypeRepository
    {
        public IssueTypeRepository(ISqliteStorage storage) : base(storage)
        {
        }
    }
}
