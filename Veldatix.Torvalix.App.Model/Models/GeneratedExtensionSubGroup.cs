/*
 * A bindable model with two optional Guid links, a code and a description, each set through
 * SetProperty. BecameDirty compares them with a snapshot in declaration order and stops at the
 * first mismatch, otherwise deferring to OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System;
    using Base.App.Model.BaseClasses;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: ExtensionSubGroup.
    /// </summary>
    public abstract class GeneratedExtensionSubGroup : ModelBase
    {
        private Guid? _systemId;

        private Guid? _projectId;

        private string _code;

        private string _description;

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
        
        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedExtensionSubGroup>(original);

            if(SystemId != model.SystemId) return true;
            if(ProjectId != model.ProjectId) return true;
            // A case-only edit such as "sg1" to "SG1" counts as a change because string comparison
            // is ordinal.
            if(Code != model.Code) return true;
            if(Description != model.Description) return true;
            return OtherwiseBecameDirty(model);
        }
    }
}
