/*
 * Carries one extension line: ids for option, project, plot, three group levels and extension, a
 * recording date and three quantities.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class ExtensionLine
{
    public Guid? SystemId { get; set; }
    public Guid? OptionId { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? PlotId { get; set; }
    public Guid? MainGroupId { get; set; }
    public Guid? GroupId { get; set; }
    public Guid? SubGroupId { get; set; }
    public Guid? ExtensionId { get; set; }
    public String Description { get; set; }
    public DateTime? RecordingDate { get; set; }
    /// <summary>
    /// One quantity per name in MaintenanceAndRenovationPhaseType; nothing here selects among them
    /// by phase, and null stays distinct from zero.
    /// </summary>
    public Decimal? PreRecordingQuantity { get; set; }
    public Decimal? RecordingQuantity { get; set; }
    public Decimal? ProductionRecordingQuantity { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
}
