/*
 * Declares importing a database zip from a source name and stream, exposing a document path,
 * allowed extensions and device file types.
 */
using System.IO;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface IDbImportService
    {
        string DocumentPath { get; }

        string[] AllowedFileExtensions { get; }

        public string[] AllowedFileTypesOnDevice { get; }

        Task ImportDbZipFileAsync(string sourceFileName, Stream sourceFileStream);
    }
}
