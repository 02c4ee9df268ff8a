/*
 * Dispatches a queue item to the first registered data sender whose IsMatch accepts it, and
 * returns that sender's boolean result.
 */
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Replicator.MessageQueue
{
    public class QueueItemHandler : IQueueItemHandler
    {
        private readonly IEnumerable<IDataSender> _senderRules;

        public QueueItemHandler(IEnumerable<IDataSender> senderRules)
        {
            // A null sender list is rejected at construction with ArgumentException; an empty list
            // is accepted but makes every Handle call throw.
            if (senderRules == null)
            {
                throw new ArgumentException("senderRules is null");
            }

            _senderRules = senderRules;
        }

        public async Task<bool> Handle(IQueueItem item)
        {
            // Enumeration order decides when several senders match; only the first one is used.
            var rule = _senderRules.FirstOrDefault(rule => rule.IsMatch(item));

            if (rule == null)
            {
                throw new ArgumentNullException("could not find matching DataSender for: " + item.RelatedEntityName);
            }

            var resultMessage = await rule.Send(item);

            return resultMessage;
        }
    }
}
