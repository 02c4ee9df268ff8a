/*
 * Declares checking whether a database file is encrypted, encrypting one by path with a string
 * result, and decrypting a stream to a path.
 */
using System.IO;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IDbCryptoService
    {
        bool IsFileEncrypted(string dbPath);

        Task<string> EncryptFileAsync(string inputDbPath);

        Task DecryptFileAsync(Stream decryptStream, string outputDbPath);
    }
}
