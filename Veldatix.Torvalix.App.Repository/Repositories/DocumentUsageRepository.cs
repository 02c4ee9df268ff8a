/*
 * Binds DocumentUsage entities to the supplied ISqliteStorage by deriving straight from
 * RepositoryBase<DocumentUsage> rather than from a Generated base class.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class DocumentUsageRepository : RepositoryBase<DocumentUsage>, IDocumentUsageRepository
    {
        public DocumentUsageRepository(ISqliteStorage storage) : base(storage)
        {
        }
    }
}
