/*
 * Describes one condition making a checklist line depend on another line, referenced by
 * DependingOnId.
 */
using System;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ChecklistCopyLineDependency
{
    public Guid? SystemId { get; set; }
    public Guid? ChecklistCopyLineId { get; set; }
    public Int32 LineNo { get; set; }
    public Guid? DependingOnId { get; set; }
    /// <summary>
    /// Each condition kind has two slots sharing one operator string; this class only holds them
    /// and does not evaluate them.
    /// </summary>
    public Decimal? DependencyConditionNumeric1 { get; set; }
    public Decimal? DependencyConditionNumeric2 { get; set; }
    public DateTime? DependencyConditionDate1 { get; set; }
    public DateTime? DependencyConditionDate2 { get; set; }
    public DateTime? DependencyConditionDateTime1 { get; set; }
    public DateTime? DependencyConditionDateTime2 { get; set; }
    public String DependencyConditionOperator { get; set; }
    public String OptionValueCode { get; set; }
    /// <summary>
    /// Defaults to false when not set.
    /// </summary>
    public Boolean IgnoreOthers { get; set; }
}
