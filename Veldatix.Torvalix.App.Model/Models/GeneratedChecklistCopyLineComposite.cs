/*
 * Groups a checklist copy line with its dependencies, linked issue composites and comments, so a
 * line and its related records move together. Dirty checking covers these four members as whole
 * values, so what counts as a change depends on whether each member is itself replaced.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedChecklistCopyLineComposite : Veldatix.Base.App.Model.BaseClasses.ModelBase
    {
        private ChecklistCopyLine _checklistCopyLine;
        public ChecklistCopyLine ChecklistCopyLine { get { return _checklistCopyLine; } set { SetProperty(ref _checklistCopyLine, value, nameof(ChecklistCopyLine)); } }
        private System.Collections.Generic.IList<ChecklistCopyLineDependency> _checklistCopyLineDependencies;
        public System.Collections.Generic.IList<ChecklistCopyLineDependency> ChecklistCopyLineDependencies { get { return _checklistCopyLineDependencies; } set { SetProperty(ref _checklistCopyLineDependencies, value, nameof(ChecklistCopyLineDependencies)); } }
        private System.Collections.Generic.IList<IssueLinkComposite> _issueLinks;
        public System.Collections.Generic.IList<IssueLinkComposite> IssueLinks { get { return _issueLinks; } set { SetProperty(ref _issueLinks, value, nameof(IssueLinks)); } }
        private System.Collections.Generic.IList<ChecklistCopyLineComment> _comments;
        public System.Collections.Generic.IList<ChecklistCopyLineComment> Comments { get { return _comments; } set { SetProperty(ref _comments, value, nameof(Comments)); } }

        public override bool BecameDirty(Veldatix.Base.App.Model.BaseClasses.ModelBase original)
        {
            var castedOriginal = CastOrThrow<GeneratedChecklistCopyLineComposite>(original);

            // The three collections are IList interface types, so they compare by reference.
            // Adding a comment to the existing Comments list does not make this composite dirty,
            // but assigning a different list instance does, even if its contents are equal.
            return ChecklistCopyLine != castedOriginal.ChecklistCopyLine
                || ChecklistCopyLineDependencies != castedOriginal.ChecklistCopyLineDependencies
                || IssueLinks != castedOriginal.IssueLinks
                || Comments != castedOriginal.Comments
                || OtherwiseBecameDirty(castedOriginal);
        }

    }
}
