/*
 * Groups a checklist copy with its signature and its list of line composites so they travel as one
 * model. Dirty checking compares the three members themselves, not the contents beneath them.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedChecklistCopyComposite : Veldatix.Base.App.Model.BaseClasses.ModelBase
    {
        private ChecklistCopy _checklistCopy;
        public ChecklistCopy ChecklistCopy { get { return _checklistCopy; } set { SetProperty(ref _checklistCopy, value, nameof(ChecklistCopy)); } }
        private TORVALIXSignature _signature;
        public TORVALIXSignature Signature { get { return _signature; } set { SetProperty(ref _signature, value, nameof(Signature)); } }
        private System.Collections.Generic.IList<ChecklistCopyLineComposite> _checklistCopyLines;
        public System.Collections.Generic.IList<ChecklistCopyLineComposite> ChecklistCopyLines { get { return _checklistCopyLines; } set { SetProperty(ref _checklistCopyLines, value, nameof(ChecklistCopyLines)); } }

        public override bool BecameDirty(Veldatix.Base.App.Model.BaseClasses.ModelBase original)
        {
            var castedOriginal = CastOrThrow<GeneratedChecklistCopyComposite>(original);

            // IList is an interface, so the list comparison is by reference. Putting a new list
            // with the same items in place reports a change, while editing items inside the same
            // list does not.
            return ChecklistCopy != castedOriginal.ChecklistCopy
                || Signature != castedOriginal.Signature
                || ChecklistCopyLines != castedOriginal.ChecklistCopyLines
                || OtherwiseBecameDirty(castedOriginal);
        }

    }
}
