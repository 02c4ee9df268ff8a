#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of Project. Can also be used as
    /// Project itself if wanted.
    /// </summary>
    public abstract class GeneratedProject
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of Project. Can also be used as
        /// Project itself if wanted.
        /// </summary>
        protected GeneratedProject() { }
        #region Generated fields
        private Guid? _systemId;
        private string _no;
        private string _description;
        private string _address;
        private string _postCode;
        private string _city;
        /// <summary>
        /// Stored as passed in. Unlike the settlement line's recording date, neither timestamp goes
        /// through DateTimeToLocal.
        /// </summary>
        private DateTime? _lastSentOn;
        private DateTime? _lastRefreshedOn;
        /// <summary>
        /// Non-nullable flags default to false, so an unset project has both flags off.
        /// </summary>
        private bool _maintenanceAndRenovation;
        /// <summary>
        /// An unset recording basis is the enum member numbered zero.
        /// </summary>
        private RecordingProcessBasedOnType _recordingProcessBasedOn;
        private bool _preRecordingBasesOnForecastQuantity;
        /// <summary>
        /// Both filters are held as single strings and compared as whole strings below. Any textual
        /// difference, including case or spacing, counts as a change.
        /// </summary>
        private string _plotFilterHouseModels;
        private string _plotFilterBlockNos;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? SystemId
        {
            get => _systemId;
            set => SetProperty(ref _systemId, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string No
        {
            get => _no;
            set => SetProperty(ref _no, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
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
        /// <summary>Corresponding property in data type is of type datetime</summary>
        public DateTime? LastSentOn
        {
            get => _lastSentOn;
            set => SetProperty(ref _lastSentOn, value);
        }
        /// <summary>Corresponding property in data type is of type datetime</summary>
        public DateTime? LastRefreshedOn
        {
            get => _lastRefreshedOn;
            set => SetProperty(ref _lastRefreshedOn, value);
        }
        /// <summary>Corresponding property in data type is of type bit</summary>
        public bool MaintenanceAndRenovation
        {
            get => _maintenanceAndRenovation;
            set => SetProperty(ref _maintenanceAndRenovation, value);
        }
        public RecordingProcessBasedOnType RecordingProcessBasedOn
        {
            get => _recordingProcessBasedOn;
            set => SetProperty(ref _recordingProcessBasedOn, value);
        }
        /// <summary>Corresponding property in data type is of type bit</summary>
        public bool PreRecordingBasesOnForecastQuantity
        {
            get => _preRecordingBasesOnForecastQuantity;
            set => SetProperty(ref _preRecordingBasesOnForecastQuantity, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string PlotFilterHouseModels
        {
            get => _plotFilterHouseModels;
            set => SetProperty(ref _plotFilterHouseModels, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string PlotFilterBlockNos
        {
            get => _plotFilterBlockNos;
            set => SetProperty(ref _plotFilterBlockNos, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Compares the project with an earlier copy, field by field. A field added to the class
        /// but not listed here is compared only if OtherwiseBecameDirty does so.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedProject other = CastOrThrow<GeneratedProject>(original);
            if (SystemId != other.SystemId) return true;
            if (No != other.No) return true;
            if (Description != other.Description) return true;
            if (Address != other.Address) return true;
            if (PostCode != other.PostCode) return true;
            if (City != other.City) return true;
            // Nullable DateTime equality means null matches only null. Two dates match on ticks
            // alone, whatever their Kind.
            if (LastSentOn != other.LastSentOn) return true;
            if (LastRefreshedOn != other.LastRefreshedOn) return true;
            if (MaintenanceAndRenovation != other.MaintenanceAndRenovation) return true;
            if (RecordingProcessBasedOn != other.RecordingProcessBasedOn) return true;
            if (PreRecordingBasesOnForecastQuantity != other.PreRecordingBasesOnForecastQuantity) return true;
            if (PlotFilterHouseModels != other.PlotFilterHouseModels) return true;
            if (PlotFilterBlockNos != other.PlotFilterBlockNos) return true;
            // Reached only when all thirteen fields above match.
            return OtherwiseBecameDirty(other);
        }
    }
}
