/*
 * Binds a ModelBase entity that is also IBlobContaining, together with its repository, to an
 * IBlobExtension. The extension inserts, updates, deletes and reads a byte array, and reports a
 * long size.
 */
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface IBlobExtensionFactory
    {
        IBlobExtension<T> GetBlobExtension<T>(T entity, Repositories.IRepository<T> documentRepository) where T : Model.BaseClasses.ModelBase, IBlobContaining;
    }
    
    public interface IBlobExtension<T>
    {
        void InsertBlob(byte[] bytes);

        void DeleteBlob();

        void UpdateBlob(byte[] bytes);

        byte[] GetBlob();

        long GetSize();
    }
}
