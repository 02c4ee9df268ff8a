/*
 * Specializes the grouped documents page for projects. Every dependency is handed to
 * GroupedDocumentsPageViewModel together with AppPageType.Project. The subclass adds only the two
 * group captions and the parent type, and its only state is the resource instance used for those
 * captions.
 */
#region <Imports>

using System;

using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;

using Prism.Navigation;

#endregion

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ProjectDocumentsPageViewModel : GroupedDocumentsPageViewModel<Project, IProjectRepository>
    {
        #region Fields

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion

        #region Constructors

        /// <summary>
        /// The replicator parameter is fully qualified to the Torvalix interface because the Base
        /// replicator namespace is also imported here.
        /// </summary>
        public ProjectDocumentsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            ITorvalixDocumentRepository documentRepository, IDocumentLinkRepository documentLinkRepository, IProjectRepository projectRepository,
            IUserSettingsRepository userSettingsRepository, Lazy<Veldatix.Torvalix.App.Interface.Replicators.IDocumentReplicator> documentReplicator, IMessageQueueChecker messageQueueChecker,
            ITorvalixDocumentViewModelFactory documentViewModelFactory, IPhotoService photoService, IDocumentFilterService documentFilterService,
            IEventSubscriber eventSubscriber)
            : base(viewModelEssentials, navigationService, documentRepository, documentLinkRepository, projectRepository, userSettingsRepository,
                  documentReplicator, messageQueueChecker, documentViewModelFactory, photoService, documentFilterService, eventSubscriber, AppPageType.Project)
        {
            // Runs after the base constructor. Group A gets the back-office caption and group B
            // gets the local caption from the resource strings.
            DocumentGroupA = new DocumentGroup(_res.Backoffice);
            DocumentGroupB = new DocumentGroup(_res.Local);
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Marks projects as the parent type of the documents on this page. The value is taken from
        /// the Torvalix enum, while the declared property type is the Base enum.
        /// </summary>
        protected override Veldatix.Base.App.Model.Enums.DocumentParentType DocumentParentType => Veldatix.Torvalix.App.Model.Enums.DocumentParentType.Project;

        #endregion
    }
}
