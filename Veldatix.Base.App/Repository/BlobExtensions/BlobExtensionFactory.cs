/*
 * Creates a BlobExtension for a given entity and its repository, sharing the one blob storage
 * injected here so callers need not supply it; each call returns a new extension bound to that
 * single entity.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Repository.BlobExtensions
{
    public class BlobExtensionFactory : IBlobExtensionFactory
    {
        private readonly ISqliteBlobStorage _blobStorage;

        public BlobExtensionFactory(ISqliteBlobStorage blobStorage)
        {
            _blobStorage = blobStorage;
        }

        public IBlobExtension<T> GetBlobExtension<T>(T entity, IRepository<T> documentRepository)
            where T : ModelBase, IBlobContaining
        {
            return new BlobExtension<T>(entity, _blobStorage, documentRepository);
        }
    }
}
