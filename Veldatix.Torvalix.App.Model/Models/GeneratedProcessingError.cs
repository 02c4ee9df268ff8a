#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of ProcessingError. Can also be used as
    /// ProcessingError itself if wanted.
    /// </summary>
    public abstract class GeneratedProcessingError
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of ProcessingError. Can also be used as
        /// ProcessingError itself if wanted.
        /// </summary>
        protected GeneratedProcessingError() { }
        #region Generated fields
        private Guid? _projectId;
        /// <summary>
        /// Nullable, unlike the correlation ids on the comment models, so an error may carry none.
        /// </summary>
        private Guid? _correlationId;
        /// <summary>
        /// BackendTable here is the Torvalix shared enum that DocumentParentType parses names
        /// against. An unset table is the member numbered zero.
        /// </summary>
        private BackendTable _table;
        private string _message;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        /// <summary>Corresponding property in data type is of type uniqueidentifier</summary>
        public Guid? CorrelationId
        {
            get => _correlationId;
            set => SetProperty(ref _correlationId, value);
        }
        public BackendTable Table
        {
            get => _table;
            set => SetProperty(ref _table, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Compares each field with the original. Two null ids match, while a null id and a set one
        /// differ.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedProcessingError other = CastOrThrow<GeneratedProcessingError>(original);
            if (ProjectId != other.ProjectId) return true;
            if (CorrelationId != other.CorrelationId) return true;
            if (Table != other.Table) return true;
            if (Message != other.Message) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
