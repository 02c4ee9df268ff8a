/*
 * Answers whether an entity has a pending item in the high-priority or normal queue item
 * repository. Each check loads the items named after the entity's runtime type. It then matches
 * them by SystemId when the entity has one, otherwise by Idx, and also by command when one is
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    /// <summary>Tells whether an entity waits in one of the message queues, optionally for a given command.</summary>
    public class MessageQueueChecker : IMessageQueueChecker
    {
        private readonly IQueueItemRepository _queueItemRepository;
        private readonly IHighPrioQueueItemRepository _highPrioQueueItemRepository;

        public MessageQueueChecker(IQueueItemRepository queueItemRepository, IHighPrioQueueItemRepository highPrioQueueItemRepository)
        {
            _queueItemRepository = queueItemRepository;
            _highPrioQueueItemRepository = highPrioQueueItemRepository;
        }

        public bool IsQueued<T>(T entity, string command = null) where T : ModelBase
        {
            // The high-priority queue is checked first, and the normal queue only when that finds
            // nothing.
            return IsQueuedHighPrio(entity, command) || IsQueuedNormalPrio(entity, command);
        }

        public bool IsQueuedHighPrio<T>(T entity, string command = null) where T : ModelBase
        {
            // Using the runtime type's name rather than T's means a subclass passed as its base
            // type is still looked up under the subclass name.
            var name = entity.GetType().Name;
            return contains(_highPrioQueueItemRepository.FindSet(x => x.RelatedEntityName == name), entity, command);
        }

        public bool IsQueuedNormalPrio<T>(T entity, string command = null) where T : ModelBase
        {
            var name = entity.GetType().Name;
            return contains(_queueItemRepository.FindSet(x => x.RelatedEntityName == name), entity, command);
        }

        private static bool contains(IEnumerable<IQueueItem> queueItems, ModelBase entity, string command)
        {
            var systemId = (entity as ISystemId)?.SystemId;
            // A non-null SystemId is compared only with RelatedEntityId; when it is null,
            // RelatedEntityIdx is compared with Idx.
            return queueItems.Any(x => (systemId != null ? x.RelatedEntityId == systemId : x.RelatedEntityIdx == entity.Idx)
                                       && (command == null || x.Command == command));
        }
    }
}
