/*
 * Backs the full documents page of a checklist copy line, built on GroupedDocumentsPageViewModel
 * with the checklist copy line repository as the parent repository. Every service goes to the base
 * unchanged, together with AppPageType.ChecklistCopyLine. This class only titles the two document
 * groups and states the parent type of the documents.
 */
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Repositories;
using System;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Interface.Services;
using DocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyLineDocumentsPageViewModel : GroupedDocumentsPageViewModel<ChecklistCopyLine, IChecklistCopyLineRepository>
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ChecklistCopyLineDocumentsPageViewModel(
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
            IEventSubscriber eventSubscriber)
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
                  AppPageType.ChecklistCopyLine)
        {
            // Group A takes the localized Backoffice title and group B the localized Local title.
            // This class sets only the titles, not which documents each group holds.
            DocumentGroupA = new DocumentGroup(_res.Backoffice);
            DocumentGroupB = new DocumentGroup(_res.Local);
        }

        /// <summary>
        /// Tells the base which kind of parent the listed documents belong to, matching the
        /// AppPageType.ChecklistCopyLine passed to the constructor.
        /// </summary>
        protected override DocumentParentType DocumentParentType => DocumentParentType.ChecklistCopyLine;
    }
}
