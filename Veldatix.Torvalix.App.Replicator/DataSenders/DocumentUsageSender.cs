/*
 * Sends one document usage record to the backend through the replicator, tagged with its
 * document's number and a link identifier for the record it points to. Send needs both the usage
 * and its document stored locally, and it refuses a usage whose link key is empty. On success it
 * clears the usage's modification status only when the backend's echoed LastModified matches. On
 * failure, ProcessError gets a label built from the document number.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Mapster;
using Newtonsoft.Json;
using Prism.Services;


namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class DocumentUsageSender : DataSenderBase<Veldatix.Torvalix.App.Model.Models.DocumentUsage>
    {
        private readonly IDocumentUsageRepository _documentUsageRepository;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly ILinkIdentifierManager _linkIdentifierManager;
        private readonly ITorvalixReplicationMessageReplicator _torvalixReplicationMessageReplicator;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public DocumentUsageSender(IDocumentUsageRepository documentUsageRepository, ITorvalixDocumentRepository documentRepository, ITorvalixReplicationMessageReplicator torvalixReplicationMessageReplicator, ILinkIdentifierManager linkIdentifierManager, IPageDialogService pageDialogService, IDeviceService deviceService, IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _documentUsageRepository = documentUsageRepository;
            _documentRepository = documentRepository;
            _linkIdentifierManager = linkIdentifierManager;
            _torvalixReplicationMessageReplicator = torvalixReplicationMessageReplicator;
        }

        public override async Task<bool> Send(IQueueItem item)
        {
            if (!_documentUsageRepository.TryGetById(item.RelatedEntityId, out var documentUsage))
                return true;

            if (!_documentRepository.TryGetById(documentUsage.DocumentId, out var document))
                return true;

            // LastModified is converted to UTC on the entity itself before mapping, so both the
            // sent value and the value later saved by Modify are UTC.
            documentUsage.LastModified = documentUsage.LastModified.ToUniversalTime();

            var replicationObject = ToReplicationObject<Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects.DocumentUsage>(documentUsage);
            // This DocumentNo is the number DocumentSender stores after uploading the document; it
            // is taken from the local document, not from the usage.
            replicationObject.DocumentNo = document.DocumentNo;
            replicationObject.LinkIdentifier = _linkIdentifierManager.GetLinkIdentifier(documentUsage.LinkedToType, documentUsage.LinkedToId);

            // Only the first key value is checked. A null or empty string stops the send with
            // false before anything reaches the backend.
            if (replicationObject.LinkIdentifier.KeyValues[0] == null || replicationObject.LinkIdentifier.KeyValues[0].ToString() == string.Empty)
                return false;

            var response = await _torvalixReplicationMessageReplicator.ProcessAsync(item.CompanyName, replicationObject, item.Command, item.CorrelationId);

            if (response.IsResponseOk())
            {
                // The Base64 UTF-8 JSON reply decodes to a single ResponseData here, not a list.
                var responseData = JsonConvert.DeserializeObject<ResponseData>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(response.ResponseDataJSON)), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                if (documentUsage.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                {
                    documentUsage.ModificationStatus = Veldatix.Base.Shared.Model.Enums.ModificationStatus.Unmodified;
                }
                // Modify runs whether or not the timestamps match, so the UTC LastModified is
                // saved even when the usage stays modified.
                _documentUsageRepository.Modify(documentUsage, false);
            }
            else
            {
                ProcessError(response, $"{_res.Document} {document.DocumentNo}");
            }
            return true;
        }
    }
}
