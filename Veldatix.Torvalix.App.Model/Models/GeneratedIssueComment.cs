/*
 * Represents one comment on an issue. It is keyed by the issue id and a sequence number, and
 * carries text, creation date, author fields and a correlation id. The creation date setter
 * converts the value through DateTimeToLocal before storing it. BecameDirty compares all seven
 * properties in order, returning true at the first difference before deferring to
 * OtherwiseBecameDirty.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedIssueComment : ModelBase
    {
        #region Public Properties

        private Guid? _issueId;
        public Guid? IssueId
        {
            get { return _issueId; }
            set { SetProperty(ref _issueId, value); }
        }

        /// <summary>
        /// SeqNo is nullable, so an unnumbered comment (null) and SeqNo 0 are distinct values and
        /// count as a change when compared.
        /// </summary>
        private int? _seqNo;
        public int? SeqNo
        {
            get { return _seqNo; }
            set { SetProperty(ref _seqNo, value); }
        }

        private string _comment;
        public string Comment
        {
            get { return _comment; }
            set { SetProperty(ref _comment, value); }
        }

        private DateTime _creationDate;
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { SetProperty(ref _creationDate, DateTimeToLocal(value)); }
        }

        private string _createdBy;
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetProperty(ref _createdBy, value); }
        }

        private string _createdByName;
        public string CreatedByName
        {
            get { return _createdByName; }
            set { SetProperty(ref _createdByName, value); }
        }

        /// <summary>
        /// Unlike IssueId, this id is non-nullable, so a comment never assigned one holds
        /// Guid.Empty. All such comments compare equal on this field.
        /// </summary>
        private Guid _correlationId;
        public Guid CorrelationId
        {
            get { return _correlationId; }
            set { SetProperty(ref _correlationId, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedIssueComment>(original);
            if (IssueId != cast.IssueId) return true;
            if (SeqNo != cast.SeqNo) return true;
            if (Comment != cast.Comment) return true;
            if (CreationDate != cast.CreationDate) return true;
            if (CreatedBy != cast.CreatedBy) return true;
            if (CreatedByName != cast.CreatedByName) return true;
            if (CorrelationId != cast.CorrelationId) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
