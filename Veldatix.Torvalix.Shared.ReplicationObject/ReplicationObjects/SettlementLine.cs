/*
 * Carries one settlement line with plot, room and settlement-quantity ids, a recording date, three
 * quantities, a unit and its phase and status.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class SettlementLine
{
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
    public Guid? SystemId { get; set; }
    /// <summary>
    /// SettlementLineComment carries a BaseLineId too, not a SystemId, so this field is the one the
    /// two types share.
    /// </summary>
    public Guid? BaseLineId { get; set; }
    public Guid? ProjectId { get; set; }
    /// <summary>
    /// Nullable here, unlike the Int32 line numbers on checklist lines.
    /// </summary>
    public Int32? LineNo { get; set; }
    public Guid? PlotId { get; set; }
    public Guid? RoomId { get; set; }
    public Guid? SettlementQuantityId { get; set; }
    public String Description { get; set; }
    public DateTime? RecordingDate { get; set; }
    public Decimal? PreRecordingQuantity { get; set; }
    public Decimal? RecordingQuantity { get; set; }
    public Decimal? ProductionRecordingQuantity { get; set; }
    public String UnitOfMeasureCode { get; set; }
    /// <summary>
    /// Shares the phase and status enums with Plot; the defaults are PreRecording and Open.
    /// </summary>
    public MaintenanceAndRenovationPhaseType Phase { get; set; }
    public MaintenanceAndRenovationStatusType Status { get; set; }
}
