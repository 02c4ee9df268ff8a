/*
 * Zips the selected local databases and uploads the archive for the logged-in resource, choosing
 * one of three transports by feature toggle: an upload to Azure Blob Storage with a SAS token, an
 * upload to a URL obtained from the server, or a direct post of the whole file as bytes. The
 * temporary zip is then closed and deleted.
 */
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.Shared.Model.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Replicator
{
    public class DbExportReplicator : IDbExportReplicator
    {
        private readonly IDbExportCommunicator _dbExportCommunicator;
        private readonly IBaseFeatureController _baseFeatureController;
        private readonly IDbExportService _dbExportService;
        private readonly ILogin _login;

        public DbExportReplicator(IDbExportService dbExportService,
            IDbExportCommunicator dbExportCommunicator,
            ILogin login,
            IBaseFeatureController baseFeatureController)
        {
            _dbExportService = dbExportService;
            _dbExportCommunicator = dbExportCommunicator;
            _login = login;
            _baseFeatureController = baseFeatureController;
        }

        public async Task SendDbToServerAsync(DatabaseType databases, IProgress<UploadDataProgress> progressReporter)
        {
            var fileStream = _dbExportService.CreateDbZipFile(databases);
            var originalFileName = Path.GetFileName(fileStream.Name);
            // A null or empty resource number is replaced by a fixed placeholder, so the server
            // calls always receive a value.
            var resourceNo = _login.ResourceNo.IsNullOrEmpty() ? "unknown-resource" : _login.ResourceNo;
            
            // Toggles are checked in order, so the SAS path wins when both Azure toggles are on.
            if (_baseFeatureController.IsSendingDatabaseToAzureBlobStorageWithSasAvailable())
            {
                var sasToken = await _dbExportCommunicator.GetDbExportSasToken(resourceNo, originalFileName);
                await _dbExportCommunicator.PostDbToAzureBlobStorage(sasToken, fileStream, progressReporter);
            }
            else if (_baseFeatureController.IsSendingDatabaseToAzureFunctionAvailable())
            {
                var url = await _dbExportCommunicator.GetDbExportUrl(resourceNo, originalFileName);
                await _dbExportCommunicator.PostDbToAzureAsync(url, fileStream, progressReporter);
            }
            else
            {
                // Only this path reads the whole archive into memory; the other two pass the open
                // stream.
                var comprimedBytes = System.IO.File.ReadAllBytes(fileStream.Name);
                await _dbExportCommunicator.PostDbAsync(resourceNo, comprimedBytes, originalFileName, progressReporter);
            }

            // The stream is closed before the file is deleted; this cleanup runs only if the
            // upload did not throw.
            fileStream.Close();
            System.IO.File.Delete(fileStream.Name);
        }
    }
}
