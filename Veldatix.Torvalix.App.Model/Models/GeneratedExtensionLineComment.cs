/*
 * A bindable model of one comment entry: an optional Guid link, an optional sequence number, an
 * enum type, the text, and creation details. The creation date setter passes its value through
 * DateTimeToLocal before storing it. BecameDirty compares the eight properties with a snapshot in
 * declaration order, returns true at the first difference, and otherwise returns the result of
 * OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System;
    using Base.App.Model.BaseClasses;
    using Veldatix.Torvalix.Shared.Model.Enums;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: ExtensionLineComment.
    /// </summary>
    public abstract class GeneratedExtensionLineComment : ModelBase
    {
        private Guid? _optionId;

        /// <summary>
        /// Nullable, so a comment can have no sequence number; null and 0 compare as different.
        /// </summary>
        private int? _seqNo;

        /// <summary>
        /// Enum values compare by their underlying number in BecameDirty.
        /// </summary>
        private ExtensionCommentType _type;

        private string _comment;

        /// <summary>
        /// CreationDate and CorrelationId are non-nullable, so they always hold a value, starting
        /// at their type's default until they are assigned.
        /// </summary>
        private DateTime _creationDate;

        private string _createdBy;

        private string _createdByName;

        private Guid _correlationId;

        public Guid? OptionId
        {
            get => _optionId;
            set => SetProperty(ref _optionId, value);
        }
        
        public int? SeqNo
        {
            get => _seqNo;
            set => SetProperty(ref _seqNo, value);
        }
        
        public ExtensionCommentType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }
        
        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }
        
        public DateTime CreationDate
        {
            get => _creationDate;
            // The stored value is the output of DateTimeToLocal, not the value assigned.
            set => SetProperty(ref _creationDate, DateTimeToLocal(value));
        }
        
        public string CreatedBy
        {
            get => _createdBy;
            set => SetProperty(ref _createdBy, value);
        }
        
        public string CreatedByName
        {
            get => _createdByName;
            set => SetProperty(ref _createdByName, value);
        }
        
        public Guid CorrelationId
        {
            get => _correlationId;
            set => SetProperty(ref _correlationId, value);
        }
        
        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedExtensionLineComment>(original);

            if(OptionId != model.OptionId) return true;
            if(SeqNo != model.SeqNo) return true;
            if(Type != model.Type) return true;
            if(Comment != model.Comment) return true;
            // Compares ticks only, ignoring DateTime.Kind.
            if(CreationDate != model.CreationDate) return true;
            if(CreatedBy != model.CreatedBy) return true;
            if(CreatedByName != model.CreatedByName) return true;
            if(CorrelationId != model.CorrelationId) return true;
            // Returns true only if OtherwiseBecameDirty does, once all eight fields match.
            return OtherwiseBecameDirty(model);
        }
    }
}
