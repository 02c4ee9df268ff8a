/*
 * Carries a house model's identifiers, code and description, and detects changes against an
 * earlier snapshot. BecameDirty checks the four properties in order and returns true at the first
 * mismatch, falling through to OtherwiseBecameDirty only when all match.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedHouseModel : ModelBase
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

        private string _code;
        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedHouseModel>(original);
            if (SystemId != cast.SystemId) return true;
            if (ProjectId != cast.ProjectId) return true;
            // Code compares by exact string value, so a trailing space or a switch from null to
            // empty counts as a change.
            if (Code != cast.Code) return true;
            if (Description != cast.Description) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
