/*
 * Cache decorator for normal priority queue items; it builds its own QueueItemRepository over the
 * given storage and adds lookups by RelatedEntityIdx. Get scans the cache before querying, while
 * TryGet goes through FindSet and yields a new QueueItem, never null, on a miss.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Repository.Repositories;

namespace Veldatix.Base.App.Repository.CacheDecorators
{
    public class NormalPrioQueueItemRepositoryCacheDecorator : BaseRepositoryCacheDecorator<QueueItem>,
        IQueueItemRepository
    {
        public NormalPrioQueueItemRepositoryCacheDecorator(ISqliteStorage sqliteStorage) : base(new QueueItemRepository(sqliteStorage))
        {
        }

        public QueueItem Get(int relatedEntityIdx) => Get(e => e.RelatedEntityIdx == relatedEntityIdx);

        public bool TryGet(int relatedEntityIdx, out QueueItem result)
        {
            result = FindSet(e => e.RelatedEntityIdx == relatedEntityIdx).FirstOrDefault();

            if (result != null) return true;

            result = new QueueItem();
            return false;
        }
    }
}
