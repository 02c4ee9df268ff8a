/*
 * Links a document to a parent record of the kind named by ParentType, carrying both nullable int
 * indexes and nullable Guid ids for each side. BecameDirty treats any difference in these five
 * values against the original as a change, and otherwise defers to OtherwiseBecameDirty.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class DocumentLink : ModelBase
    {
        public string ParentType { get => _parentType; set => SetProperty(ref _parentType, value); }

        public int? ParentIdx { get => _parentIdx; set => SetProperty(ref _parentIdx, value); }

        public int? DocumentIdx { get => _documentIdx; set => SetProperty(ref _documentIdx, value); }
        
        public Guid? ParentId { get => _parentId; set => SetProperty(ref _parentId, value); }

        public Guid? DocumentId { get => _documentId; set => SetProperty(ref _documentId, value); }
        
        private string _parentType;
        private int? _parentIdx;
        private int? _documentIdx;
        private Guid? _parentId;
        private Guid? _documentId;
        
        /// <summary>
        /// Nullable comparisons treat two nulls as equal and null against a value as different, so
        /// clearing an id counts as a change.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            DocumentLink documentLink = CastOrThrow<DocumentLink>(original);
            return ParentType != documentLink.ParentType || ParentIdx != documentLink.ParentIdx || DocumentIdx != documentLink.DocumentIdx ||
                   ParentId != documentLink.ParentId || DocumentId != documentLink.DocumentId || OtherwiseBecameDirty(documentLink);
        }
    }
}
