/*
 * A bindable model of nine optional values (six Guid links, a code, a description and a price)
 * that can tell whether it differs from an earlier snapshot of itself. Every setter stores its
 * value through SetProperty, and BecameDirty reads the same properties back, comparing each with
 * the snapshot in declaration order. The first mismatch returns true at once; only when all nine
 * match is the decision handed to OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System;
    using Base.App.Model.BaseClasses;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: Extension.
    /// </summary>
    public abstract class GeneratedExtension : ModelBase
    {
        private Guid? _systemId;

        private Guid? _projectId;

        private Guid? _houseModelId;

        private Guid? _mainGroupId;

        private Guid? _groupId;

        private Guid? _subGroupId;

        private string _code;

        private string _description;

        private decimal? _salesPriceIncl;

        public Guid? SystemId
        {
            get => _systemId;
            set => SetProperty(ref _systemId, value);
        }
        
        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        
        public Guid? HouseModelId
        {
            get => _houseModelId;
            set => SetProperty(ref _houseModelId, value);
        }
        
        public Guid? MainGroupId
        {
            get => _mainGroupId;
            set => SetProperty(ref _mainGroupId, value);
        }
        
        public Guid? GroupId
        {
            get => _groupId;
            set => SetProperty(ref _groupId, value);
        }
        
        public Guid? SubGroupId
        {
            get => _subGroupId;
            set => SetProperty(ref _subGroupId, value);
        }
        
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
        
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        
        public decimal? SalesPriceIncl
        {
            get => _salesPriceIncl;
            set => SetProperty(ref _salesPriceIncl, value);
        }
        
        /// <summary>
        /// The original is passed to CastOrThrow with this class as the target, and every
        /// comparison below reads the properties of the returned model.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedExtension>(original);

            // Nullable Guid comparison is lifted, so two nulls count as equal, while null against
            // any value counts as a change.
            if(SystemId != model.SystemId) return true;
            if(ProjectId != model.ProjectId) return true;
            if(HouseModelId != model.HouseModelId) return true;
            if(MainGroupId != model.MainGroupId) return true;
            if(GroupId != model.GroupId) return true;
            if(SubGroupId != model.SubGroupId) return true;
            // String != compares contents ordinally and case-sensitively, so changing "ab" to "AB"
            // marks the model dirty.
            if(Code != model.Code) return true;
            if(Description != model.Description) return true;
            // Decimal equality ignores trailing zeros: 12.5m and 12.50m compare equal, so a price
            // that only changes scale does not count as a change.
            if(SalesPriceIncl != model.SalesPriceIncl) return true;
            // Reached only when all nine properties match the original; the result of
            // OtherwiseBecameDirty becomes the answer.
            return OtherwiseBecameDirty(model);
        }
    }
}
