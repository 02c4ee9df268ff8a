/*
 * Backs the documents ribbon for a single checklist copy line, built on
 * GroupedDocumentsTabViewModel with the line's project id, line id and editability passed to the
 * base. Both groups carry empty titles, and this class's grouping test places every document in
 * group A. After the base accepts a new document, DocumentAdded is raised so listeners learn of
 * it.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using System;
using DocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyLineDocumentsRibbonViewModel : GroupedDocumentsTabViewModel<ChecklistCopyLine, IChecklistCopyLineRepository>
    {
        /// <summary>
        /// Raised once for each document the base accepts in TryAddDocument, with EventArgs.Empty;
        /// nothing is raised when adding fails.
        /// </summary>
        public event EventHandler DocumentAdded;

        public ChecklistCopyLineDocumentsRibbonViewModel(
            IViewModelEssentials viewModelEssentials, 
            INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository, 
            IDocumentLinkRepository documentLinkRepository, 
            IChecklistCopyLineRepository checklistCopyLineRepository,
            IUserSettingsRepository userSettingsRepository, 
            Lazy<IDocumentReplicator> documentReplicator, 
            IMessageQueueChecker messageQueueChecker, 
            ITorvalixDocumentViewModelFactory documentViewModelFactory, 
            IPhotoService photoService,
            IDocumentFilterService documentFilterService,
            IEventSubscriber eventSubscriber,
            Guid? projectId, 
            Guid? checklistCopyLineId, 
            bool isEditable)
            : base(viewModelEssentials,
                  navigationService,
                  documentRepository,
                  documentLinkRepository,
                  checklistCopyLineRepository,
                  userSettingsRepository,
                  documentReplicator,
                  messageQueueChecker,
                  documentViewModelFactory,
                  photoService,
                  documentFilterService,
                  eventSubscriber,
                  AppPageType.ChecklistCopyLine,
                  projectId,
                  checklistCopyLineId,
                  isEditable)
        {
            // Both groups get an empty title, unlike the documents page, which labels them
            // Backoffice and Local.
            DocumentGroupA = new DocumentGroup(string.Empty);
            DocumentGroupB = new DocumentGroup(string.Empty);
        }

        protected override DocumentParentType DocumentParentType => DocumentParentType.ChecklistCopyLine;

        protected override bool TryAddDocument(Document document)
        {
            // The wrapped lambda's result is returned as this method's result.
            return Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Only a successful base add raises the event, so listeners never hear about a
                // document that was rejected.
                if (!base.TryAddDocument(document))
                {
                    return false;
                }

                DocumentAdded?.Invoke(this, EventArgs.Empty);

                return true;
            });
        }

        protected override bool BelongsDocumentToDocumentGroupA(TorvalixDocumentViewModel documentViewModel)
        {
            // Answers true for every document view model, so whenever the base applies this test
            // the document goes to group A.
            return true;
        }
    }
}
