/*
 * Adds Prism navigation setup to the grouped-documents page base. The constructor only forwards
 * its dependencies and the page type. Initialize reads the parent record's id, the project id and
 * the edit flag from the navigation parameters, loads the parent from its repository, and then
 * rebuilds the document list. Derived pages can override Initialize.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public abstract class GroupedDocumentsPageViewModel<TParent, TParentRepository> : GroupedDocumentsPageViewModelBase<TParent, TParentRepository>, IInitialize where TParent : ModelBase, ISystemId where TParentRepository : ITorvalixRepository<TParent>
	{
		protected GroupedDocumentsPageViewModel(
			IViewModelEssentials viewModelEssentials,
			INavigationService navigationService,
			ITorvalixDocumentRepository documentRepository,
			IDocumentLinkRepository documentLinkRepository,
			TParentRepository parentRepository,
			IUserSettingsRepository userSettingsRepository,
			Lazy<IDocumentReplicator> documentReplicator,
			IMessageQueueChecker messageQueueChecker,
			ITorvalixDocumentViewModelFactory documentViewModelFactory,
			IPhotoService photoService,
			IDocumentFilterService documentFilterService,
			IEventSubscriber eventSubscriber,
			AppPageType appPageType
		) : base(
				viewModelEssentials,
				navigationService,
				documentRepository,
				documentLinkRepository,
				parentRepository,
				userSettingsRepository,
				documentReplicator,
				messageQueueChecker,
				documentViewModelFactory,
				photoService,
				documentFilterService,
				eventSubscriber,
				appPageType
			)
		{
		}

		public virtual void Initialize(INavigationParameters parameters)
		{
			Essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				// Without a SystemId parameter, the page keeps its current parent, project and
				// edit state, and this method loads no documents.
				if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
					return;

				ProjectId = parameters.RequireValue<Guid?>(NavigationParameterName.Project);
				// ParentId has to be set before the repository lookup below, because it is the key
				// passed to GetById.
				ParentId = parameters.RequireValue<Guid?>(NavigationParameterNameBase.SystemId);
				IsEditable = parameters.GetIsEditable();

				Parent = ParentRepository.GetById(ParentId);

				// The reload runs last, after ProjectId, ParentId, IsEditable and Parent have all
				// been assigned from this navigation.
				ReloadDocumentViewModels();
			});
		}
	}
}
