/*
 * Declares zipping the databases chosen by DatabaseType flags into a FileStream, or exporting them
 * with a string result.
 */
using System.IO;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface IDbExportService
    {
        FileStream CreateDbZipFile(DatabaseType databases);

        string ExportDbToPublicFolder(DatabaseType databases);
    }
}
