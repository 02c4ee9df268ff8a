/*
 * Adds lookup to the DocumentSetupPeripheralApp repository keyed by a PeripheralAppEntity enum
 * value, as a direct Get or a TryGet reporting success.
 */
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IDocumentSetupPeripheralAppRepository : IRepository<DocumentSetupPeripheralApp>
    {
        DocumentSetupPeripheralApp Get(PeripheralAppEntity entity);

        bool TryGet(PeripheralAppEntity entity, out DocumentSetupPeripheralApp result);

    }
}
