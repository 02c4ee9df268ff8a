/*
 * Carries one comment on a settlement line, keyed by BaseLineId rather than the line's SystemId.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class SettlementLineComment
{
    public ModificationStatus ModificationStatus { get; set; }
    public Guid? BaseLineId { get; set; }
    public Int32? SeqNo { get; set; }
    public String Comment { get; set; }
    public DateTime CreationDate { get; set; }
    public String CreatedBy { get; set; }
    public String CreatedByName { get; set; }
    /// <summary>
    /// Non-nullable, so it always holds a value.
    /// </summary>
    public Guid CorrelationId { get; set; }
}
