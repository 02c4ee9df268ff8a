#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of Plot. Can also be used as
    /// Plot itself if wanted.
    /// </summary>
    public abstract class GeneratedPlot
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of Plot. Can also be used as
        /// Plot itself if wanted.
        /// </summary>
        protected GeneratedPlot() { }
        #region Generated fields
        /// <summary>
        /// In this class these fields are written only through SetProperty in their setters.
        /// Writing a field directly skips that call.
        /// </summary>
        private Guid? _systemId;
        private Guid? _projectId;
        private string _no;
        /// <summary>
        /// Phase and status are non-nullable enums. An unset value is the member numbered zero, not
        /// null, and is compared as such below.
        /// </summary>
        private MaintenanceAndRenovationPhaseType _maintenanceAndRenovationPhase;
        private MaintenanceAndRenovationStatusType _maintenanceAndRenovationStatus;
        private Guid? _houseModelId;
        private string _blockNo;
        private string _address;
        private string _postCode;
        private string _city;
        private string _buyerName;
        private string _buyerEmail;
        private string _secondBuyerName;
        private string _secondBuyerEmail;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? SystemId
        {
            get => _systemId;
            set => SetProperty(ref _systemId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string No
        {
            get => _no;
            set => SetProperty(ref _no, value);
        }
        public MaintenanceAndRenovationPhaseType MaintenanceAndRenovationPhase
        {
            get => _maintenanceAndRenovationPhase;
            set => SetProperty(ref _maintenanceAndRenovationPhase, value);
        }
        public MaintenanceAndRenovationStatusType MaintenanceAndRenovationStatus
        {
            get => _maintenanceAndRenovationStatus;
            set => SetProperty(ref _maintenanceAndRenovationStatus, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? HouseModelId
        {
            get => _houseModelId;
            set => SetProperty(ref _houseModelId, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string BlockNo
        {
            get => _blockNo;
            set => SetProperty(ref _blockNo, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string PostCode
        {
            get => _postCode;
            set => SetProperty(ref _postCode, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string City
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string BuyerName
        {
            get => _buyerName;
            set => SetProperty(ref _buyerName, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string BuyerEmail
        {
            get => _buyerEmail;
            set => SetProperty(ref _buyerEmail, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string SecondBuyerName
        {
            get => _secondBuyerName;
            set => SetProperty(ref _secondBuyerName, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string SecondBuyerEmail
        {
            get => _secondBuyerEmail;
            set => SetProperty(ref _secondBuyerEmail, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Compares this plot with an earlier copy, field by field. A field added to the class must
        /// also be listed here, or edits to it go unseen unless OtherwiseBecameDirty catches them.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            // The original must be a GeneratedPlot as well, because the checks below read its
            // fields.
            GeneratedPlot other = CastOrThrow<GeneratedPlot>(original);
            // Nullable ids compare equal when both are null. A null against any id counts as a
            // change.
            if (SystemId != other.SystemId) return true;
            if (ProjectId != other.ProjectId) return true;
            // Strings compare by value and ordinally. A change of case counts, and null versus an
            // empty string counts too.
            if (No != other.No) return true;
            if (MaintenanceAndRenovationPhase != other.MaintenanceAndRenovationPhase) return true;
            if (MaintenanceAndRenovationStatus != other.MaintenanceAndRenovationStatus) return true;
            if (HouseModelId != other.HouseModelId) return true;
            if (BlockNo != other.BlockNo) return true;
            if (Address != other.Address) return true;
            if (PostCode != other.PostCode) return true;
            if (City != other.City) return true;
            if (BuyerName != other.BuyerName) return true;
            if (BuyerEmail != other.BuyerEmail) return true;
            if (SecondBuyerName != other.SecondBuyerName) return true;
            if (SecondBuyerEmail != other.SecondBuyerEmail) return true;
            // Reached only when every field above matches; the first difference returns at once.
            return OtherwiseBecameDirty(other);
        }
    }
}
