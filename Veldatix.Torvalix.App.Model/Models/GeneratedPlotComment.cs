#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of PlotComment. Can also be used as
    /// PlotComment itself if wanted.
    /// </summary>
    public abstract class GeneratedPlotComment
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of PlotComment. Can also be used as
        /// PlotComment itself if wanted.
        /// </summary>
        protected GeneratedPlotComment() { }
        #region Generated fields
        private Guid? _plotId;
        private int? _seqNo;
        private string _comment;
        /// <summary>
        /// Non-nullable, so an unset date stays DateTime.MinValue.
        /// </summary>
        private DateTime _creationDate;
        private string _createdBy;
        private string _createdByName;
        private Guid _correlationId;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? PlotId
        {
            get => _plotId;
            set => SetProperty(ref _plotId, value);
        }
        /// <summary>Corresponding property in data type is of type int</summary>
        public int? SeqNo
        {
            get => _seqNo;
            set => SetProperty(ref _seqNo, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }
        /// <summary>Corresponding property in data type is of type datetime</summary>
        public DateTime CreationDate
        {
            get => _creationDate;
            // Stored as passed in, with no DateTimeToLocal, unlike the settlement line comment's
            // creation date.
            set => SetProperty(ref _creationDate, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string CreatedBy
        {
            get => _createdBy;
            set => SetProperty(ref _createdBy, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string CreatedByName
        {
            get => _createdByName;
            set => SetProperty(ref _createdByName, value);
        }
        /// <summary>
        /// Non-nullable, so an unset id is Guid.Empty, and two unset copies compare equal.
        /// </summary>
        public Guid CorrelationId
        {
            get => _correlationId;
            set => SetProperty(ref _correlationId, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Compares each field with the original. New fields must be added here too, or their
        /// changes are not seen.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedPlotComment other = CastOrThrow<GeneratedPlotComment>(original);
            if (PlotId != other.PlotId) return true;
            if (SeqNo != other.SeqNo) return true;
            if (Comment != other.Comment) return true;
            // DateTime equality compares ticks only. The same ticks with a different Kind do not
            // count as a change.
            if (CreationDate != other.CreationDate) return true;
            if (CreatedBy != other.CreatedBy) return true;
            if (CreatedByName != other.CreatedByName) return true;
            if (CorrelationId != other.CorrelationId) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
