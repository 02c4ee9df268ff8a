/*
 * Describes an entry in a message queue: the entity it concerns, by index, id and name, the
 * command and its JSON, its transaction and sequence placement, and its error count and next try
 * time.
 */
using System;

namespace Veldatix.Base.App.Model.Interfaces
{
    public interface IQueueItem
    {
        int? Idx { get; set; }
        int RelatedEntityIdx { get; set; }
        Guid? RelatedEntityId { get; set; }
        string RelatedEntityName { get; set; }
        string TransactionId { get; set; }
        bool IsTransactionPart { get; set; }
        string Description { get; set; }
        string CompanyName { get; set; }
        string Command { get; set; }
        Guid CorrelationId { get; set; }
        int SequenceNo { get; set; }
        string Json { get; set; }
        int ErrorCount { get; set; }
        DateTime? NextTry { get; set; }
    }
}
