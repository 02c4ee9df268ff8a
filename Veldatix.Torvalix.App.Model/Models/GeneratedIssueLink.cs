/*
 * Links an issue, by IssueId, to a target named by a LinkedToType and LinkedToId pair. It reports
 * a change when any of its four properties differs from the snapshot, checking them in declaration
 * order before OtherwiseBecameDirty.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedIssueLink : ModelBase
    {
        #region Public Properties

        private Guid? _systemId;
        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        private Guid? _issueId;
        public Guid? IssueId
        {
            get { return _issueId; }
            set { SetProperty(ref _issueId, value); }
        }

        /// <summary>
        /// LinkedToType is a non-nullable enum, so a new link holds the enum's zero value until it
        /// is assigned.
        /// </summary>
        private LinkedToType _linkedToType;
        public LinkedToType LinkedToType
        {
            get { return _linkedToType; }
            set { SetProperty(ref _linkedToType, value); }
        }

        private Guid? _linkedToId;
        public Guid? LinkedToId
        {
            get { return _linkedToId; }
            set { SetProperty(ref _linkedToId, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedIssueLink>(original);
            if (SystemId != cast.SystemId) return true;
            if (IssueId != cast.IssueId) return true;
            // Type and id are checked separately, so retargeting to a different kind with the same
            // id still counts as a change.
            if (LinkedToType != cast.LinkedToType) return true;
            if (LinkedToId != cast.LinkedToId) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
