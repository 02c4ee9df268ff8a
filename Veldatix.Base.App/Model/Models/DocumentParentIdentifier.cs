/*
 * Pairs a DocumentParentIdentifierType with an object-array Key, and reports a change against an
 * original when either the type or the Key array differs.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;

namespace Veldatix.Base.App.Model.Models
{
    public class DocumentParentIdentifier : ModelBase
    {
        public DocumentParentIdentifierType DocumentParentIdentifierType { get => _documentParentIdentifierType; set => SetProperty(ref _documentParentIdentifierType, value); }
        public object[] Key { get => _key; set => SetProperty(ref _key, value); }
        
        private DocumentParentIdentifierType _documentParentIdentifierType;
        private object[] _key;

        /// <summary>
        /// Declared explicitly because adding the two-argument constructor would otherwise remove
        /// the implicit parameterless one.
        /// </summary>
        public DocumentParentIdentifier(){}

        public DocumentParentIdentifier(DocumentParentIdentifierType type, object[] key)
        {
            DocumentParentIdentifierType = type;
            Key = key;
        }
        
        public override bool BecameDirty(ModelBase original)
        {
            DocumentParentIdentifier documentParentIdentifier = CastOrThrow<DocumentParentIdentifier>(original);
            // Key is compared by reference: a new array holding the same elements counts as
            // changed, while editing elements inside the same array does not.
            return DocumentParentIdentifierType != documentParentIdentifier.DocumentParentIdentifierType || Key != documentParentIdentifier.Key || OtherwiseBecameDirty(documentParentIdentifier);
        }
    }
}
