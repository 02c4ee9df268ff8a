/*
 * Document list for an extension line that is shown inside another view instead of as its own
 * page. The project id, extension line id and editability therefore come in through the
 * constructor rather than from navigation. Both groups are unnamed, and every document view model
 * is assigned to group A. Each successful addition raises DocumentAdded so the hosting view can
 * react.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ExtensionLineDocumentsRibbonViewModel : GroupedDocumentsTabViewModel<Model.Models.ExtensionLine, IExtensionLineRepository>
    {
        public event EventHandler DocumentAdded;

        public ExtensionLineDocumentsRibbonViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, ITorvalixDocumentRepository documentRepository, IDocumentLinkRepository documentLinkRepository, IExtensionLineRepository extensionLineRepository, IUserSettingsRepository userSettingsRepository, Lazy<IDocumentReplicator> documentReplicator, IMessageQueueChecker messageQueueChecker, ITorvalixDocumentViewModelFactory documentViewModelFactory, IPhotoService photoService, IDocumentFilterService documentFilterService, IEventSubscriber eventSubscriber, Guid? projectId, Guid? extensionLineId, bool isEditable) : base(viewModelEssentials, navigationService, documentRepository, documentLinkRepository, extensionLineRepository, userSettingsRepository, documentReplicator, messageQueueChecker, documentViewModelFactory, photoService, documentFilterService, eventSubscriber, AppPageType.ExtensionLine, projectId, extensionLineId, isEditable)
        {
            // Both groups get an empty name, so neither carries label text.
            DocumentGroupA = new DocumentGroup(string.Empty);
            DocumentGroupB = new DocumentGroup(string.Empty);
        }

        protected override DocumentParentType DocumentParentType => Model.Enums.DocumentParentType.ExtensionLine;

        protected override bool TryAddDocument(Document document)
        {
            // If the base class rejects the document, the method returns false and DocumentAdded
            // is not raised.
            if (!base.TryAddDocument(document))
            {
                return false;
            }

            // Raised only after the base addition has succeeded.
            DocumentAdded?.Invoke(this, EventArgs.Empty);

            return true;
        }

        protected override bool BelongsDocumentToDocumentGroupA(TorvalixDocumentViewModel documentViewModel)
        {
            // Answers true for every document view model, placing each one in group A.
            return true;
        }
    }
}
