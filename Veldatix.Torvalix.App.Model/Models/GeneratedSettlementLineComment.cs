#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of SettlementLineComment. Can also be used as
    /// SettlementLineComment itself if wanted.
    /// </summary>
    public abstract class GeneratedSettlementLineComment
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of SettlementLineComment. Can also be used as
        /// SettlementLineComment itself if wanted.
        /// </summary>
        protected GeneratedSettlementLineComment() { }
        #region Generated fields
        private Guid? _baseLineId;
        private int? _seqNo;
        private string _comment;
        /// <summary>
        /// Non-nullable. An unset date stays DateTime.MinValue, and only assigned values go through
        /// DateTimeToLocal.
        /// </summary>
        private DateTime _creationDate;
        private string _createdBy;
        private string _createdByName;
        /// <summary>
        /// Non-nullable, so an unset correlation id is Guid.Empty.
        /// </summary>
        private Guid _correlationId;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? BaseLineId
        {
            get => _baseLineId;
            set => SetProperty(ref _baseLineId, value);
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
            // Converted by DateTimeToLocal before storing. The plot comment's creation date, by
            // contrast, keeps the value as given.
            set => SetProperty(ref _creationDate, DateTimeToLocal (value));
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
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid CorrelationId
        {
            get => _correlationId;
            set => SetProperty(ref _correlationId, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Compares each field with the original. A null BaseLineId against a set one counts as a
        /// change, and two nulls match.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedSettlementLineComment other = CastOrThrow<GeneratedSettlementLineComment>(original);
            if (BaseLineId != other.BaseLineId) return true;
            if (SeqNo != other.SeqNo) return true;
            if (Comment != other.Comment) return true;
            // Both sides hold converted values, and equality compares ticks only, not Kind.
            if (CreationDate != other.CreationDate) return true;
            if (CreatedBy != other.CreatedBy) return true;
            if (CreatedByName != other.CreatedByName) return true;
            if (CorrelationId != other.CorrelationId) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
