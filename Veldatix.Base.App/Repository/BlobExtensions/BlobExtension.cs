/*
 * Manages the single binary blob linked to one entity through its BlobIdx and kept as a row in a
 * SQLite blob table. Insert and delete change the entity's BlobIdx and save the entity through its
 * repository; update overwrites the linked row in place, or inserts a new row when none is linked.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.BlobExtensions
{
    public class BlobExtension<T> : IBlobExtension<T> where T : ModelBase, IBlobContaining
    {
        private readonly ISqliteBlobStorage _blobStorage;
        private readonly T _entity;
        private readonly IRepository<T> _repository;

        public BlobExtension(T entity,
            ISqliteBlobStorage blobStorage,
            IRepository<T> repository)
        {
            _entity = entity;
            _blobStorage = blobStorage;
            _repository = repository;
        }

        public void InsertBlob(byte[] bytes)
        {
            // Inserting over an existing link throws, so callers that may already have a blob use
            // UpdateBlob.
            if (_entity.BlobIdx.HasValue)
            {
                throw new InvalidOperationException(
                    $"Insert is not allowed, Blob already contains data. ({_entity})");
            }

            var blob = new SqliteBlob
            {
                Blob = bytes
            };

            _blobStorage.Insert(blob, true);
            // The new row's Idx is copied to the entity, and the entity is saved so the link
            // persists.
            _entity.BlobIdx = blob.Idx;
            _repository.Modify(_entity);
        }

        public void DeleteBlob()
        {
            if (!_entity.BlobIdx.HasValue)
            {
                return;
            }

            _blobStorage.Delete(_entity.BlobIdx);
            _entity.BlobIdx = null;
            _repository.Modify(_entity);
        }

        public void UpdateBlob(byte[] bytes)
        {
            if (_entity.BlobIdx.HasValue)
            {
                var blob = _blobStorage.Get(_entity.BlobIdx);
                blob.Blob = bytes;
                _blobStorage.Update(blob);
                // An in-place update leaves BlobIdx unchanged, so the entity itself is not
                // modified.
                return;
            }

            InsertBlob(bytes);
        }

        public byte[] GetBlob()
        {
            // With no link this returns an empty array rather than null.
            return !_entity.BlobIdx.HasValue ? new byte[0] : _blobStorage.Get(_entity.BlobIdx).Blob;
        }

        public long GetSize()
        {
            // Returns -1 when no blob is linked, so 0 still means a linked but empty blob; SQL
            // length() gives the size without loading the bytes.
            if(!_entity.BlobIdx.HasValue)
            {
                return -1;
            }
            
            var query = "select length(Blob) from SqliteBlob where Idx=?";
            var length = _blobStorage.GetConnection().ExecuteScalar<long>(query, _entity.BlobIdx);
            return length;
        }
    }
}
