/*
 * Repository for signature records; deleting one removes its associated blob before the record
 * itself.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class SignatureRepository : RepositoryBase<Signature>, ISignatureRepository
    {
        private readonly IBlobExtensionFactory _blobExtensionFactory;

        public SignatureRepository(ISqliteStorage storage, IBlobExtensionFactory blobExtensionFactory) : base(storage)
        {
            _blobExtensionFactory = blobExtensionFactory;
        }

        public override void Delete(Signature entity)
        {
            // The factory gets this repository along with the entity; if DeleteBlob throws, the
            // row is not deleted.
            var blobStorage = _blobExtensionFactory.GetBlobExtension(entity, this);
            blobStorage.DeleteBlob();

            base.Delete(entity);
        }
    }
}
