/*
 * Cache decorator for high priority queue items; it builds its own HighPrioQueueItemRepository
 * over the given storage and adds lookups by RelatedEntityIdx. Get scans the cache before
 * querying, while TryGet queries through FindSet and returns a new HighPrioQueueItem instead of
 * null on a miss.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Repository.Repositories;

namespace Veldatix.Base.App.Repository.CacheDecorators
{
    public class HighPrioQueueItemRepositoryCacheDecorator : BaseRepositoryCacheDecorator<HighPrioQueueItem>,
        IHighPrioQueueItemRepository
    {
        public HighPrioQueueItemRepositoryCacheDecorator(ISqliteStorage sqliteStorage) : base(new HighPrioQueueItemRepository(sqliteStorage))
        {
        }

        public HighPrioQueueItem Get(int relatedEntityIdx) => Get(e => e.RelatedEntityIdx == relatedEntityIdx);

        public bool TryGet(int relatedEntityIdx, out HighPrioQueueItem result)
        {
            result = FindSet(e => e.RelatedEntityIdx == relatedEntityIdx).FirstOrDefault();

            if (result != null) return true;

            result = new HighPrioQueueItem();
            return false;
        }
    }
}
