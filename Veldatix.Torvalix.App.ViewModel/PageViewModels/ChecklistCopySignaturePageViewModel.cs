/*
 * Signature page for a checklist copy, built on the shared signature page base, which stores the
 * signature itself. After a save, this class writes the entered signer name back to the checklist
 * copy, and the signer email too when it is valid. The copy is then marked as modified offline.
 * Nothing is written when both values already match the stored copy.
 */
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopySignaturePageViewModel: SignaturePageViewModelBase
    {
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ChecklistCopySignaturePageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IChecklistCopyRepository checklistCopyRepository, ISignatureRepository signatureRepository, ISignaturePointsRepository signaturePointsRepository, IBlobExtensionFactory blobExtensionFactory)
            : base(viewModelEssentials, navigationService, signatureRepository, signaturePointsRepository, blobExtensionFactory)
        {
            _checklistCopyRepository = checklistCopyRepository;
        }

        public override string Title => _res.Signature;

        /// <summary>
        /// Always shows the signer name and email fields for checklist copies.
        /// </summary>
        public override bool AreSignerFieldsVisible => true;

        protected override void OnAfterSaveSignature()
        {
            // ParentId is the checklist copy whose signature was just saved, and the copy is
            // re-read here to compare against current stored values.
            var checklistCopy = _checklistCopyRepository.GetById(ParentId);
            if (checklistCopy.Signer == Signer && checklistCopy.EmailSigner == EmailSigner)
                return;

            int recordsModified;
            System.Collections.Generic.Dictionary<string, object> modifiedFields;
            // An invalid email leaves the stored EmailSigner untouched while the signer name is
            // still saved.
            if (IsEmailValid)
            {
                (recordsModified, modifiedFields) = UpdaterBuilder.GetUpdater(checklistCopy)
                    .SetProperty(nameof(checklistCopy.Signer), Signer)
                    .SetProperty(nameof(checklistCopy.EmailSigner), EmailSigner)
                    .SetProperty(nameof(checklistCopy.ModificationStatus), Base.Shared.Model.Enums.ModificationStatus.ModifiedOffline)
                    .Build();
            }
            else
            {
                (recordsModified, modifiedFields) = UpdaterBuilder.GetUpdater(checklistCopy)
                    .SetProperty(nameof(checklistCopy.Signer), Signer)
                    .SetProperty(nameof(checklistCopy.ModificationStatus), Base.Shared.Model.Enums.ModificationStatus.ModifiedOffline)
                    .Build();
            }
            // Saves only the fields collected by the updater, using the record count and field map
            // it returned.
            _checklistCopyRepository.Modify(recordsModified, modifiedFields);
        }
    }
}
