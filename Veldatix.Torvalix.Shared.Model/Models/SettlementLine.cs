/*
 * One settlement recording line for a plot and a room against a settlement quantity. It has its
 * own SystemId and a BaseLineId, a nullable line number, a recording date, three separate nullable
 * quantities, a unit code, and phase and status values.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class SettlementLine
    {
        public Nullable<Guid>						SystemId;
        public Nullable<Guid>						BaseLineId;
        public Nullable<Guid>						ProjectId;
        public Nullable<int>						LineNo;
        public Nullable<Guid>						PlotId;
        public Nullable<Guid>						RoomId;
        public Nullable<Guid>						SettlementQuantityId;
        public string								Description;
        public Nullable<DateTime>					RecordingDate;
        public Nullable<decimal>					PreRecordingQuantity;
        public Nullable<decimal>					RecordingQuantity;
        public Nullable<decimal>					ProductionRecordingQuantity;
        public string								UnitOfMeasureCode;
        public MaintenanceAndRenovationPhaseType	Phase;
        public MaintenanceAndRenovationStatusType	Status;
    }
}
