/*
 * Describes one order line as settable properties: identifiers, cost type and object, description,
 * quantity, unit and price. Each property is stored through the base class's SetProperty.
 * BecameDirty compares every property against an earlier snapshot and returns true at the first
 * difference. Any further checks are left to OtherwiseBecameDirty.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedGetOrderLine : ModelBase
    {
        #region Public Properties

        private Guid? _systemId;
        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        private Guid? _projectId;
        public Guid? ProjectId
        {
            get { return _projectId; }
            set { SetProperty(ref _projectId, value); }
        }

        private Guid? _getOrderId;
        public Guid? GetOrderId
        {
            get { return _getOrderId; }
            set { SetProperty(ref _getOrderId, value); }
        }

        private CostTypeType _costType;
        public CostTypeType CostType
        {
            get { return _costType; }
            set { SetProperty(ref _costType, value); }
        }

        private string _costObject;
        public string CostObject
        {
            get { return _costObject; }
            set { SetProperty(ref _costObject, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private decimal? _quantity;
        public decimal? Quantity
        {
            get { return _quantity; }
            set { SetProperty(ref _quantity, value); }
        }

        private string _unitOfMeasure;
        public string UnitOfMeasure
        {
            get { return _unitOfMeasure; }
            set { SetProperty(ref _unitOfMeasure, value); }
        }

        private decimal? _price;
        public decimal? Price
        {
            get { return _price; }
            set { SetProperty(ref _price, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            // The snapshot is read through CastOrThrow as GeneratedGetOrderLine, so only the
            // properties declared here are compared before OtherwiseBecameDirty.
            var cast = CastOrThrow<GeneratedGetOrderLine>(original);
            // Nullable comparisons are lifted, so null and Guid.Empty count as different; clearing
            // an id that held Guid.Empty marks the line dirty.
            if (SystemId != cast.SystemId) return true;
            if (ProjectId != cast.ProjectId) return true;
            if (GetOrderId != cast.GetOrderId) return true;
            if (CostType != cast.CostType) return true;
            // Strings compare by ordinal value, so null against an empty CostObject is a change,
            // and so is "Steel" against "steel".
            if (CostObject != cast.CostObject) return true;
            if (Description != cast.Description) return true;
            // Decimal equality ignores scale, so a Quantity of 2.0 against 2.00 is not a change,
            // while null against 0 is.
            if (Quantity != cast.Quantity) return true;
            if (UnitOfMeasure != cast.UnitOfMeasure) return true;
            if (Price != cast.Price) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
