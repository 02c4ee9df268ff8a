/*
 * Pairs an issue link's SystemId and issue number with a full IssueComposite. It flags a change
 * when any of the three differs from the snapshot.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedIssueLinkComposite : ModelBase
    {
        #region Public Properties

        private Guid? _systemId;
        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        private string _issueNo;
        public string IssueNo
        {
            get { return _issueNo; }
            set { SetProperty(ref _issueNo, value); }
        }

        private IssueComposite _issueComposite;
        public IssueComposite IssueComposite
        {
            get { return _issueComposite; }
            set { SetProperty(ref _issueComposite, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedIssueLinkComposite>(original);
            if (SystemId != cast.SystemId) return true;
            if (IssueNo != cast.IssueNo) return true;
            // IssueComposite is compared with its own != operator. Unless that type overloads it,
            // this is reference equality, so edits inside the same composite instance are not
            // caught here.
            if (IssueComposite != cast.IssueComposite) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
