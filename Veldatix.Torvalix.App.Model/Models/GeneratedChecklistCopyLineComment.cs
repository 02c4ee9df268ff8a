/*
 * Holds one comment on a checklist copy line: the line it belongs to, an optional sequence number,
 * the text, when it was created and by whom, and a correlation id. Setters go through SetProperty,
 * with the creation date passed through DateTimeToLocal first. BecameDirty compares all seven
 * fields and then OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedChecklistCopyLineComment : Veldatix.Base.App.Model.BaseClasses.ModelBase
    {
        private System.Nullable<System.Guid> _checklistCopyLineId;
        public System.Nullable<System.Guid> ChecklistCopyLineId { get { return _checklistCopyLineId; } set { SetProperty(ref _checklistCopyLineId, value, nameof(ChecklistCopyLineId)); } }
        /// <summary>
        /// Nullable, so a comment can exist without a sequence number; going from null to 1 is
        /// reported as a change.
        /// </summary>
        private System.Nullable<int> _seqNo;
        public System.Nullable<int> SeqNo { get { return _seqNo; } set { SetProperty(ref _seqNo, value, nameof(SeqNo)); } }
        private string _comment;
        public string Comment { get { return _comment; } set { SetProperty(ref _comment, value, nameof(Comment)); } }
        private System.DateTime _creationDate;
        /// <summary>
        /// Not nullable, so an unset creation date keeps DateTime's default value rather than null.
        /// </summary>
        public System.DateTime CreationDate { get { return _creationDate; } set { SetProperty(ref _creationDate, DateTimeToLocal(value), nameof(CreationDate)); } }
        private string _createdBy;
        public string CreatedBy { get { return _createdBy; } set { SetProperty(ref _createdBy, value, nameof(CreatedBy)); } }
        private string _createdByName;
        public string CreatedByName { get { return _createdByName; } set { SetProperty(ref _createdByName, value, nameof(CreatedByName)); } }
        /// <summary>
        /// A plain, non-nullable Guid, compared by value in BecameDirty like the other fields.
        /// </summary>
        private System.Guid _correlationId;
        public System.Guid CorrelationId { get { return _correlationId; } set { SetProperty(ref _correlationId, value, nameof(CorrelationId)); } }

        /// <summary>
        /// Requires the original to cast to GeneratedChecklistCopyLineComment, and returns true on
        /// the first field that differs.
        /// </summary>
        public override bool BecameDirty(Veldatix.Base.App.Model.BaseClasses.ModelBase original)
        {
            var castedOriginal = CastOrThrow<GeneratedChecklistCopyLineComment>(original);

            return ChecklistCopyLineId != castedOriginal.ChecklistCopyLineId
                || SeqNo != castedOriginal.SeqNo
                || Comment != castedOriginal.Comment
                || CreationDate != castedOriginal.CreationDate
                || CreatedBy != castedOriginal.CreatedBy
                || CreatedByName != castedOriginal.CreatedByName
                || CorrelationId != castedOriginal.CorrelationId
                || OtherwiseBecameDirty(castedOriginal);
        }

    }
}
