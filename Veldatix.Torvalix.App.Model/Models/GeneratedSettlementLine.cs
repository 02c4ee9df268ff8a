#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of SettlementLine. Can also be used as
    /// SettlementLine itself if wanted.
    /// </summary>
    public abstract class GeneratedSettlementLine
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of SettlementLine. Can also be used as
        /// SettlementLine itself if wanted.
        /// </summary>
        protected GeneratedSettlementLine() { }
        #region Generated fields
        /// <summary>
        /// Every id here is nullable, so an unsaved or unlinked line can hold null for each. Two
        /// nulls compare as unchanged.
        /// </summary>
        private Guid? _systemId;
        private Guid? _baseLineId;
        private Guid? _projectId;
        private int? _lineNo;
        private Guid? _plotId;
        private Guid? _roomId;
        private Guid? _settlementQuantityId;
        private string _description;
        private DateTime? _recordingDate;
        /// <summary>
        /// All three quantities are nullable decimals. Null means no quantity and differs from zero
        /// in the change check.
        /// </summary>
        private decimal? _preRecordingQuantity;
        private decimal? _recordingQuantity;
        private decimal? _productionRecordingQuantity;
        private string _unitOfMeasureCode;
        /// <summary>
        /// These use the same phase and status enum types as Plot. An unset value is the member
        /// numbered zero, never null.
        /// </summary>
        private MaintenanceAndRenovationPhaseType _phase;
        private MaintenanceAndRenovationStatusType _status;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? SystemId
        {
            get => _systemId;
            set => SetProperty(ref _systemId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? BaseLineId
        {
            get => _baseLineId;
            set => SetProperty(ref _baseLineId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        /// <summary>Corresponding property in data type is of type int</summary>
        public int? LineNo
        {
            get => _lineNo;
            set => SetProperty(ref _lineNo, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? PlotId
        {
            get => _plotId;
            set => SetProperty(ref _plotId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? RoomId
        {
            get => _roomId;
            set => SetProperty(ref _roomId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? SettlementQuantityId
        {
            get => _settlementQuantityId;
            set => SetProperty(ref _settlementQuantityId, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        /// <summary>Corresponding property in data type is of type datetime</summary>
        public DateTime? RecordingDate
        {
            get => _recordingDate;
            // The value goes through DateTimeToLocal before SetProperty sees it. Both the stored
            // date and the change check therefore work on the converted value, not the one given.
            set => SetProperty(ref _recordingDate, DateTimeToLocal (value));
        }
        /// <summary>Corresponding property in data type is of type decimal</summary>
        public decimal? PreRecordingQuantity
        {
            get => _preRecordingQuantity;
            set => SetProperty(ref _preRecordingQuantity, value);
        }
        /// <summary>Corresponding property in data type is of type decimal</summary>
        public decimal? RecordingQuantity
        {
            get => _recordingQuantity;
            set => SetProperty(ref _recordingQuantity, value);
        }
        /// <summary>Corresponding property in data type is of type decimal</summary>
        public decimal? ProductionRecordingQuantity
        {
            get => _productionRecordingQuantity;
            set => SetProperty(ref _productionRecordingQuantity, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string UnitOfMeasureCode
        {
            get => _unitOfMeasureCode;
            set => SetProperty(ref _unitOfMeasureCode, value);
        }
        /// <summary>Corresponding property in data type is of type MaintenanceAndRenovationPhaseType</summary>
        public MaintenanceAndRenovationPhaseType Phase
        {
            get => _phase;
            set => SetProperty(ref _phase, value);
        }
        /// <summary>Corresponding property in data type is of type MaintenanceAndRenovationStatusType</summary>
        public MaintenanceAndRenovationStatusType Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Compares this line with an earlier copy, field by field. Fields added later must be
        /// listed here as well, or their edits go unnoticed.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedSettlementLine other = CastOrThrow<GeneratedSettlementLine>(original);
            if (SystemId != other.SystemId) return true;
            if (BaseLineId != other.BaseLineId) return true;
            if (ProjectId != other.ProjectId) return true;
            if (LineNo != other.LineNo) return true;
            if (PlotId != other.PlotId) return true;
            if (RoomId != other.RoomId) return true;
            if (SettlementQuantityId != other.SettlementQuantityId) return true;
            if (Description != other.Description) return true;
            // Compares the already converted dates held by both copies. DateTime equality ignores
            // Kind.
            if (RecordingDate != other.RecordingDate) return true;
            // Decimal equality ignores scale, so 1.0 and 1.00 compare equal. A change in scale
            // alone is not reported.
            if (PreRecordingQuantity != other.PreRecordingQuantity) return true;
            if (RecordingQuantity != other.RecordingQuantity) return true;
            if (ProductionRecordingQuantity != other.ProductionRecordingQuantity) return true;
            // Codes compare ordinally, so "m" and "M" count as different units here.
            if (UnitOfMeasureCode != other.UnitOfMeasureCode) return true;
            if (Phase != other.Phase) return true;
            if (Status != other.Status) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
