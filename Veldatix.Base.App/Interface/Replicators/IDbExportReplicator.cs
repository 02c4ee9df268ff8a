/*
 * Sends the selected databases to the server asynchronously, reporting upload progress through the
 * supplied reporter.
 */
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Storage;
using System;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IDbExportReplicator
    {
        Task SendDbToServerAsync(DatabaseType databases, IProgress<UploadDataProgress> progressReporter);
    }
}
