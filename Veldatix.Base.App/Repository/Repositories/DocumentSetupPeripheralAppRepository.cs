/*
 * Finds the DocumentSetupPeripheralApp record for a given PeripheralAppEntity. Both sides are
 * compared as int, so the match goes by numeric enum value rather than by enum type.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class DocumentSetupPeripheralAppRepository : RepositoryBase<DocumentSetupPeripheralApp>, IDocumentSetupPeripheralAppRepository
    { 
        public DocumentSetupPeripheralAppRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public DocumentSetupPeripheralApp Get(PeripheralAppEntity entity)
        {
            return Get(e => (int)e.Entity == (int)entity); ;
        }

        /// <summary>
        /// Takes the first matching record. On a miss it returns false with a new, empty
        /// DocumentSetupPeripheralApp rather than null.
        /// </summary>
        public bool TryGet(PeripheralAppEntity entity, out DocumentSetupPeripheralApp result)
        {
            result = FindSet(e => (int)e.Entity == (int)entity).FirstOrDefault();
            if (result != null)
                return true;

            result = new DocumentSetupPeripheralApp();
            return false;
        }
    }
}
