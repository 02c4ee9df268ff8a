#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of SettlementQuantity. Can also be used as
    /// SettlementQuantity itself if wanted.
    /// </summary>
    public abstract class GeneratedSettlementQuantity
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of SettlementQuantity. Can also be used as
        /// SettlementQuantity itself if wanted.
        /// </summary>
        protected GeneratedSettlementQuantity() { }
        #region Generated fields
        /// <summary>
        /// The four ids are nullable. Null equals null in the dirty check, but null against any
        /// Guid counts as a change.
        /// </summary>
        private Guid? _systemId;
        private Guid? _projectId;
        private Guid? _houseModelId;
        private Guid? _roomId;
        /// <summary>
        /// These strings may be null. The dirty check compares them ordinally and case-sensitively,
        /// so null against "" or "M" against "m" marks the quantity dirty.
        /// </summary>
        private string _code;
        private string _description;
        private string _unitOfMeasureCode;
        private string _typeCode;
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
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? HouseModelId
        {
            get => _houseModelId;
            set => SetProperty(ref _houseModelId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? RoomId
        {
            get => _roomId;
            set => SetProperty(ref _roomId, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string UnitOfMeasureCode
        {
            get => _unitOfMeasureCode;
            set => SetProperty(ref _unitOfMeasureCode, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string TypeCode
        {
            get => _typeCode;
            set => SetProperty(ref _typeCode, value);
        }
        #endregion Generated properties

        /// <summary>
        /// original goes through CastOrThrow, so it is meant to be a GeneratedSettlementQuantity or
        /// a subtype. Fields are checked in declaration order and the first difference returns
        /// true. A field added above also needs its own line here, before OtherwiseBecameDirty.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedSettlementQuantity other = CastOrThrow<GeneratedSettlementQuantity>(original);
            if (SystemId != other.SystemId) return true;
            if (ProjectId != other.ProjectId) return true;
            if (HouseModelId != other.HouseModelId) return true;
            if (RoomId != other.RoomId) return true;
            if (Code != other.Code) return true;
            if (Description != other.Description) return true;
            if (UnitOfMeasureCode != other.UnitOfMeasureCode) return true;
            if (TypeCode != other.TypeCode) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
