using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.Shared.Model.Enums;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    /// <summary>
    /// Records one use of a document: which document, what it is linked to, how it is used and an
    /// optional point.
    /// </summary>
    public class DocumentUsage : ModelBase, ISystemId
    {
        #region Regular Fields
        public Guid? SystemId { get => _systemId; set => SetProperty(ref _systemId, value); }
        #endregion
        #region Model fields
        /// <summary>
        /// LinkedToType.None -> no other parent, e.g. object photos, object first (preferably front) picture
        /// LinkedToType.Shipment ->document attached to LinkedToId (ShipmentId) in general e.g. for signed delivery notes, shipment pictures
        /// LinkedToType.Object -> document attached  attached to LinkedToId (SerialId)  e.g. object picture (general)
        /// Following are child types of a Shipment (specifically a Delivery Type)
        /// LinkedToType.MaterialMovement -> document attached to LinkedToId (MaterialMovementId) e.g. material movement related pictures (add material + out of service material
        /// LinkedToType.Appointment -> document attached to LinkedToId (AppointmentId)  e.g. appointment-related pictures (could be before or after)
        /// LinkedToType.Action -> document attached to LinkedToId (OrderActionId)  e.g. action-related pictures
        /// </summary>
        public LinkedToType LinkedToType { get => _linkedToType; set => SetProperty(ref _linkedToType, value); }
        /// <summary>
        /// Read together with LinkedToType. The same Guid refers to a different kind of entity
        /// depending on that type.
        /// </summary>
        public Guid? LinkedToId { get => _linkedToId; set => SetProperty(ref _linkedToId, value); }
        /// <summary>
        /// Foreign key to Document.SystemId
        /// </summary>
        public Guid? DocumentId { get => _documentId; set => SetProperty(ref _documentId, value); }
        public DocumentUsageType Usage { get => _usage; set => SetProperty(ref _usage, value);  }
        /// <summary>
        /// Null and 0 are distinct values here. A null point compares unequal to 0 in BecameDirty.
        /// </summary>
        public decimal? PointX { get => _pointX; set => SetProperty(ref _pointX, value); }
        public decimal? PointY { get => _pointY; set => SetProperty(ref _pointY, value); }
        #endregion

        private Guid? _systemId;
        private LinkedToType _linkedToType;
        private Guid? _linkedToId;
        private Guid? _documentId;
        private DocumentUsageType _usage;
        private decimal? _pointX;
        private decimal? _pointY;
        
        /// <summary>
        /// Every field here takes part. The chain stops at the first difference, leaving
        /// OtherwiseBecameDirty for when all fields match.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            DocumentUsage documentUsage = CastOrThrow<DocumentUsage>(original);
            return SystemId != documentUsage.SystemId ||
                LinkedToType != documentUsage.LinkedToType || LinkedToId != documentUsage.LinkedToId || DocumentId != documentUsage.DocumentId ||
                Usage != documentUsage.Usage || PointX != documentUsage.PointX || PointY != documentUsage.PointY || OtherwiseBecameDirty(documentUsage);
        }
    }
}
