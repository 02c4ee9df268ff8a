/*
 * Finds HighPrioQueueItem records by the int index of the entity they refer to. TryGet reports a
 * miss through its return value and hands back an empty item instead of null.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class HighPrioQueueItemRepository : RepositoryBase<HighPrioQueueItem>, IHighPrioQueueItemRepository
    {
        public HighPrioQueueItemRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public HighPrioQueueItem Get(int relatedEntityIdx)
        {
            return Get(e => e.RelatedEntityIdx == relatedEntityIdx);
        }

        /// <summary>
        /// With several items for the same related index, FirstOrDefault returns whichever the
        /// storage yields first. A miss returns false with a new HighPrioQueueItem.
        /// </summary>
        public bool TryGet(int relatedEntityIdx, out HighPrioQueueItem result)
        {
            result = FindSet(e => e.RelatedEntityIdx == relatedEntityIdx)
                .FirstOrDefault();
            if (result != null)
                return true;

            result = new HighPrioQueueItem();
            return false;
        }
    }
}
