/*
 * Binds DocumentUsage to SQLite storage; all behaviour comes from RepositoryBase and its base
 * class.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class DocumentUsageRepository : RepositoryBase<DocumentUsage>, IDocumentUsageRepository
    {
        public DocumentUsageRepository(ISqliteStorage storage) : base(storage)
        {
        }
    }
}
