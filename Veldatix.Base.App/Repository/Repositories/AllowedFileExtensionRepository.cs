/*
 * Looks up AllowedFileExtension records by their Code through the shared repository base. Get
 * passes a Code-equality predicate to the base lookup, while TryGet takes the first FindSet match
 * and, on a miss, hands back a new empty instance rather than null.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class AllowedFileExtensionRepository : RepositoryBase<AllowedFileExtension>, IAllowedFileExtensionRepository
    {
        public AllowedFileExtensionRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public AllowedFileExtension Get(string code) => Get(e => e.Code == code);

        public bool TryGet(string code, out AllowedFileExtension result)
        {
            result = FindSet(e => e.Code == code).FirstOrDefault();
            if (result != null)
            {
                return true;
            }
            result = new AllowedFileExtension();
            return false;
        }
    }
}
