/*
 * A bindable model of an extra line with two optional Guid links, a description, an optional
 * quantity, an optional amount and a unit of measure. Each setter stores through SetProperty.
 * BecameDirty compares the six properties with a snapshot in declaration order and defers to
 * OtherwiseBecameDirty only when all of them match.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System;
    using Base.App.Model.BaseClasses;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: ExtraReceipt.
    /// </summary>
    public abstract class GeneratedExtraReceipt : ModelBase
    {
        private Guid? _projectId;

        private Guid? _applicationLineId;

        private string _description;

        /// <summary>
        /// Quantity and Amount are separate nullable values; nothing here multiplies or checks them
        /// against each other.
        /// </summary>
        private decimal? _quantity;

        private decimal? _amount;

        private string _unitOfMeasure;

        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        
        public Guid? ApplicationLineId
        {
            get => _applicationLineId;
            set => SetProperty(ref _applicationLineId, value);
        }
        
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        
        public decimal? Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }
        
        public decimal? Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }
        
        public string UnitOfMeasure
        {
            get => _unitOfMeasure;
            set => SetProperty(ref _unitOfMeasure, value);
        }
        
        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedExtraReceipt>(original);

            if(ProjectId != model.ProjectId) return true;
            if(ApplicationLineId != model.ApplicationLineId) return true;
            if(Description != model.Description) return true;
            // Lifted decimal comparison: null versus 0m is a change, while 2m versus 2.00m is not.
            if(Quantity != model.Quantity) return true;
            if(Amount != model.Amount) return true;
            // Unit text is compared case-sensitively, so "m" and "M" differ.
            if(UnitOfMeasure != model.UnitOfMeasure) return true;
            return OtherwiseBecameDirty(model);
        }
    }
}
