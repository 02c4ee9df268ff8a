/*
 * Adds lookup to the HighPrioQueueItem repository by the int index of the related entity, directly
 * or through TryGet.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IHighPrioQueueItemRepository : IRepository<HighPrioQueueItem>
    {
        HighPrioQueueItem Get(int relatedEntityIdx);

        bool TryGet(int relatedEntityIdx, out HighPrioQueueItem result);
    }
}
