/*
 * Specializes the grouped documents page for plots. It forwards every dependency to the base class
 * together with AppPageType.Plot, names the two document groups with localized backoffice and
 * local captions, and reports Plot as the documents' parent type. Loading, filtering and grouping
 * are left to the base class. The constructor adds nothing beyond the two group captions.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class PlotDocumentsPageViewModel : GroupedDocumentsPageViewModel<Plot, IPlotRepository>
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public PlotDocumentsPageViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository,
            IDocumentLinkRepository documentLinkRepository,
            IPlotRepository plotRepository,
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
                plotRepository, 
                userSettingsRepository, 
                documentReplicator, 
                messageQueueChecker,
                documentViewModelFactory,
                photoService,
                documentFilterService,
                eventSubscriber,
                AppPageType.Plot)
        {
            // Only the captions are chosen here, with group A labelled backoffice and group B
            // labelled local. This class adds no rule of its own for which documents land in each
            // group.
            DocumentGroupA = new DocumentGroup(_res.Backoffice);
            DocumentGroupB = new DocumentGroup(_res.Local);
        }

        /// <summary>
        /// Tells the base class that the documents on this page belong to a plot. That value is
        /// separate from the AppPageType.Plot passed to the base constructor.
        /// </summary>
        protected override DocumentParentType DocumentParentType => Model.Enums.DocumentParentType.Plot;
    }
}
