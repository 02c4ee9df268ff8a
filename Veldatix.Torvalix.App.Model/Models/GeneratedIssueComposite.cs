/*
 * Bundles an Issue with its IssueComment list and a list of ChecklistCopyLinkComposite items. It
 * flags the bundle dirty when any of the three differs from the snapshot's under its type's !=
 * operator.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedIssueComposite : ModelBase
    {
        #region Public Properties

        private Issue _issue;
        public Issue Issue
        {
            get { return _issue; }
            set { SetProperty(ref _issue, value); }
        }

        private IList<IssueComment> _comments;
        public IList<IssueComment> Comments
        {
            get { return _comments; }
            set { SetProperty(ref _comments, value); }
        }

        private IList<ChecklistCopyLinkComposite> _checklistCopyLinks;
        public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks
        {
            get { return _checklistCopyLinks; }
            set { SetProperty(ref _checklistCopyLinks, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedIssueComposite>(original);
            if (Issue != cast.Issue) return true;
            // Both lists are compared as IList references. Replacing a list with an equal copy
            // marks the bundle dirty, whereas adding a comment to the existing list leaves this
            // check false.
            if (Comments != cast.Comments) return true;
            if (ChecklistCopyLinks != cast.ChecklistCopyLinks) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
