/*
 * Adds lookup to the QueueItem repository by the int index of the related entity, directly or
 * through TryGet.
 */
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IQueueItemRepository : IRepository<QueueItem>
    {
        QueueItem Get(int relatedEntityIdx);

        bool TryGet(int relatedEntityIdx, out QueueItem result);
    }
}
