/*
 * Associates a PeripheralAppEntity with a document type string. BecameDirty flags a change when
 * either value differs from the original, comparing DocumentType by string content, and otherwise
 * defers to OtherwiseBecameDirty.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class DocumentSetupPeripheralApp : ModelBase
    {
        public PeripheralAppEntity Entity { get => _entity; set => SetProperty(ref _entity, value); }
        public string DocumentType { get => _documentType; set => SetProperty(ref _documentType, value); }
        
        private PeripheralAppEntity _entity;
        private string _documentType;
        
        public override bool BecameDirty(ModelBase original)
        {
            DocumentSetupPeripheralApp documentSetupPeripheralApp = CastOrThrow<DocumentSetupPeripheralApp>(original);
            return Entity != documentSetupPeripheralApp.Entity  || DocumentType != documentSetupPeripheralApp.DocumentType || OtherwiseBecameDirty(documentSetupPeripheralApp);
        }
    }
}
