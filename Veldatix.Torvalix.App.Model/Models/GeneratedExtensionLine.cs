/*
 * A bindable model of a recorded line: eight optional Guid links, a description, an optional
 * recording date and three optional decimal quantities. The date setter passes each value through
 * DateTimeToLocal before SetProperty stores it, so the getter and BecameDirty both see the
 * converted value, not the one assigned. BecameDirty compares all thirteen properties with a
 * snapshot in declaration order, returns true at the first mismatch, and otherwise defers to
 * OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System;
    using Base.App.Model.BaseClasses;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: ExtensionLine.
    /// </summary>
    public abstract class GeneratedExtensionLine : ModelBase
    {
        private Guid? _systemId;

        private Guid? _optionId;

        private Guid? _projectId;

        private Guid? _plotId;

        private Guid? _mainGroupId;

        private Guid? _groupId;

        private Guid? _subGroupId;

        private Guid? _extensionId;

        private string _description;

        private DateTime? _recordingDate;

        private decimal? _preRecordingQuantity;

        private decimal? _recordingQuantity;

        private decimal? _productionRecordingQuantity;

        public Guid? SystemId
        {
            get => _systemId;
            set => SetProperty(ref _systemId, value);
        }
        
        public Guid? OptionId
        {
            get => _optionId;
            set => SetProperty(ref _optionId, value);
        }
        
        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        
        public Guid? PlotId
        {
            get => _plotId;
            set => SetProperty(ref _plotId, value);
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
        
        public Guid? ExtensionId
        {
            get => _extensionId;
            set => SetProperty(ref _extensionId, value);
        }
        
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        
        public DateTime? RecordingDate
        {
            get => _recordingDate;
            // SetProperty receives the result of DateTimeToLocal, so reading RecordingDate right
            // after setting it can return a different value than the one assigned.
            set => SetProperty(ref _recordingDate, DateTimeToLocal(value));
        }
        
        /// <summary>
        /// The three quantity fields are independent nullable decimals; nothing here relates or
        /// totals them.
        /// </summary>
        public decimal? PreRecordingQuantity
        {
            get => _preRecordingQuantity;
            set => SetProperty(ref _preRecordingQuantity, value);
        }
        
        public decimal? RecordingQuantity
        {
            get => _recordingQuantity;
            set => SetProperty(ref _recordingQuantity, value);
        }
        
        public decimal? ProductionRecordingQuantity
        {
            get => _productionRecordingQuantity;
            set => SetProperty(ref _productionRecordingQuantity, value);
        }
        
        /// <summary>
        /// Thirteen comparisons run before OtherwiseBecameDirty, and any single difference ends the
        /// check with true.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedExtensionLine>(original);

            if(SystemId != model.SystemId) return true;
            if(OptionId != model.OptionId) return true;
            if(ProjectId != model.ProjectId) return true;
            if(PlotId != model.PlotId) return true;
            if(MainGroupId != model.MainGroupId) return true;
            if(GroupId != model.GroupId) return true;
            if(SubGroupId != model.SubGroupId) return true;
            if(ExtensionId != model.ExtensionId) return true;
            if(Description != model.Description) return true;
            // DateTime equality compares ticks only and ignores Kind, so two values with the same
            // ticks but different Kind count as unchanged; both sides were already passed through
            // DateTimeToLocal when set.
            if(RecordingDate != model.RecordingDate) return true;
            if(PreRecordingQuantity != model.PreRecordingQuantity) return true;
            // Decimal comparison is by numeric value: a quantity changed from 3m to 3.000m is not
            // a change, but null to 0m is.
            if(RecordingQuantity != model.RecordingQuantity) return true;
            if(ProductionRecordingQuantity != model.ProductionRecordingQuantity) return true;
            // Only reached when every recorded field matches the snapshot.
            return OtherwiseBecameDirty(model);
        }
    }
}
