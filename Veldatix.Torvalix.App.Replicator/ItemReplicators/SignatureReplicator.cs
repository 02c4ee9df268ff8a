/*
 * Copies signatures from a project data composite into local storage and removes signature data
 * whose parent entity is gone. FlushSignatures finds or creates one local signature per parent id.
 * It overwrites that signature's blob with the incoming text only while the local record is in its
 * original state, and then drops any signature points stored for that parent. DeleteOrphans picks
 * the signatures and points whose parent id matches no given entity. It deletes all their blobs
 * first and then their rows.
 */
using System.Linq;
using System.Text;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class SignatureReplicator : ISignatureReplicator
    {
        private readonly ISignatureRepository _signatureRepository;
        private readonly ISignaturePointsRepository _signaturePointsRepository;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly ILoggerService _loggerService;

        public SignatureReplicator (
            ISignatureRepository signatureRepository,
            ISignaturePointsRepository signaturePointsRepository,
            IBlobExtensionFactory blobExtensionFactory,
            ILoggerService loggerService)
        {
            _signatureRepository = signatureRepository;
            _signaturePointsRepository = signaturePointsRepository;
            _blobExtensionFactory = blobExtensionFactory;
            _loggerService = loggerService;
        }

        public void FlushSignatures(ProjectDataComposite projectDataComposite)
        {
            // A null list skips both the log and all work; an empty list still logs a quantity of
            // 0.
            if (projectDataComposite.Signatures == null)
            {
                return;
            }

            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation().AddMeasurement("quantity", projectDataComposite.Signatures.Count).AddMessage("flushSignatures"),LogLevel.Verbose));

            foreach (var signature in projectDataComposite.Signatures)
            {
                // Entries with null or empty signature text are skipped, so an existing local
                // signature for that parent keeps its content.
                if (!signature.Signature.IsNullOrEmpty())
                {
                    // Looks up the local record by ParentId. If there is none, a record holding
                    // only the ParentId is inserted and then goes through the same status check.
                    if (!_signatureRepository.TryGet(x => x.ParentId == signature.ParentId, out var localSignature))
                    {
                        localSignature = new Signature
                        {
                            ParentId = signature.ParentId
                        };

                        _signatureRepository.Insert(localSignature, InsertOptions.StrictCloudId);
                    }

                    // Only records still in the Original state are overwritten; records with any
                    // other status keep their local blob and points.
                    if (localSignature.ModificationStatus == ModificationStatus.Original)
                    {
                        // The incoming signature text is stored as its UTF-8 bytes in the record's
                        // blob.
                        _blobExtensionFactory.GetBlobExtension(localSignature, _signatureRepository).UpdateBlob(
                            Encoding.UTF8.GetBytes(signature.Signature));

                        // After the signature blob is replaced, any stored points for the same
                        // parent lose their blob first and then their row.
                        if (_signaturePointsRepository.TryGet(x => x.ParentId == localSignature.ParentId, out var signaturePoints))
                        {
                            _blobExtensionFactory.GetBlobExtension(signaturePoints, _signaturePointsRepository).DeleteBlob();
                            _signaturePointsRepository.Delete(signaturePoints);
                        }
                    }
                }
            }
        }

        public void DeleteOrphans(System.Collections.Generic.HashSet<ProjectEntity> linkedToEntities)
        {
            // A signature counts as an orphan when no entity in the set has its ParentId as
            // EntityId. The scan checks every entity for each signature, so an empty set marks
            // every signature for deletion.
            var signaturesToDelete = _signatureRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.ParentId)).ToList();
            foreach (var signature in signaturesToDelete)
            {
                _blobExtensionFactory.GetBlobExtension(signature, _signatureRepository).DeleteBlob();
            }

            // Points follow the same rule as signatures: with entities E1 and E2, points whose
            // ParentId is E3 are selected.
            var signaturePointsToDelete = _signaturePointsRepository.FindAll().Where(x => linkedToEntities.All(e => e.EntityId != x.ParentId)).ToList();
            foreach (var signaturePoints in signaturePointsToDelete)
            {
                _blobExtensionFactory.GetBlobExtension(signaturePoints, _signaturePointsRepository).DeleteBlob();
            }

            // Rows are deleted only after all blobs are removed. The lists were materialized with
            // ToList, so the deletes do not change what the earlier loops read.
            _signatureRepository.DeleteSet(signaturesToDelete);
            _signaturePointsRepository.DeleteSet(signaturePointsToDelete);
        }
    }
}
