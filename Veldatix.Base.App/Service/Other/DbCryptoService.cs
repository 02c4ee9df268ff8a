/*
 * Encrypts a database file into a sibling .enc file and decrypts such a stream back into a file.
 * Both directions derive an AES-256 key with PBKDF2-SHA256 from the fixed passphrase and the salt
 * stored in the header, so both sides must keep the same header layout. IsFileEncrypted checks
 * only the marker.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>
    /// Encrypts exported databases with AES. An encrypted file starts with a marker, then the salt and
    /// the IV of that file, then the cipher text.
    /// </summary>
    public class DbCryptoService : IDbCryptoService
    {
        private static readonly byte[] _marker = Encoding.ASCII.GetBytes("VDXDBENC1");
        private const string Passphrase = "Veldatix.Base.App.DbExport";
        private const int SaltLength = 16;

        public bool IsFileEncrypted(string dbPath)
        {
            using var stream = File.OpenRead(dbPath);
            var head = new byte[_marker.Length];
            // A file shorter than the marker returns false instead of throwing.
            return stream.Read(head, 0, head.Length) == head.Length && head.SequenceEqual(_marker);
        }

        public async Task<string> EncryptFileAsync(string inputDbPath)
        {
            var outputPath = inputDbPath + ".enc";
            // A new salt for each file gives each file its own key.
            var salt = RandomNumberGenerator.GetBytes(SaltLength);
            using var aes = createAes(salt);
            aes.GenerateIV();

            // The header is written in plain form as marker, salt, then IV, the order in which
            // DecryptFileAsync reads it back.
            await using var output = File.Create(outputPath);
            await output.WriteAsync(_marker);
            await output.WriteAsync(salt);
            await output.WriteAsync(aes.IV);
            // The using declarations dispose in reverse order, so crypto writes its final padded
            // block before output closes. The file is complete only when the task finishes.
            await using var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write);
            await using var input = File.OpenRead(inputDbPath);
            await input.CopyToAsync(crypto);
            return outputPath;
        }

        public async Task DecryptFileAsync(Stream decryptStream, string outputDbPath)
        {
            // The header is the marker, a 16-byte salt and a 16-byte IV: 9 + 16 + 16 = 41 bytes. A
            // shorter stream makes ReadExactlyAsync throw.
            var head = new byte[_marker.Length + SaltLength + 16];
            await decryptStream.ReadExactlyAsync(head);
            if (!head.Take(_marker.Length).SequenceEqual(_marker))
            {
                throw new InvalidDataException("The file is not an encrypted database.");
            }

            using var aes = createAes(head.Skip(_marker.Length).Take(SaltLength).ToArray());
            aes.IV = head.Skip(_marker.Length + SaltLength).ToArray();
            await using var crypto = new CryptoStream(decryptStream, aes.CreateDecryptor(), CryptoStreamMode.Read);
            await using var output = File.Create(outputDbPath);
            await crypto.CopyToAsync(output);
        }

        private static Aes createAes(byte[] salt)
        {
            var aes = Aes.Create();
            // Runs 100,000 PBKDF2 iterations with SHA-256 and takes 32 bytes, a 256-bit key.
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(Passphrase, salt, 100000, HashAlgorithmName.SHA256, 32);
            return aes;
        }
    }
}
