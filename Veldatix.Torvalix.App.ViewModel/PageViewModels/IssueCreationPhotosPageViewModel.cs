/*
 * Sets up the photos step of the issue-creation wizard on top of the shared grouped-documents page
 * for an Issue parent. Initialize reads the wizard context, loads the issue as Parent and then
 * loads the documents. Each added photo also gets an IssuePhoto usage record, and deleting a
 * document removes its usages first. The step can end in two ways. With no checklist copy,
 * SendDocuments posts the project and pops the wizard pages. With a checklist copy, the Next
 * button opens the checklist copy lines page. In both cases navigateBackCount sets how many pages
 * to go back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using Document = Veldatix.Base.App.Model.Models.Document;
using IDocumentUsageRepository = Veldatix.Torvalix.App.Interface.Repositories.IDocumentUsageRepository;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public class IssueCreationPhotosPageViewModel : GroupedDocumentsPageViewModel<Issue, IIssueRepository>
	{
		private readonly EmbeddedResources _res = EmbeddedResources.Instance;
		private readonly IDocumentUsageRepository _documentUsageRepository;
		private readonly ILinkHelper _linkHelper;
		private readonly IAppMainReplicator _appMainReplicator;

		private LinkedToType _linkedToType;
		private Guid? _linkedToId;
		private Guid? _checklistCopyId;
		private Guid? _documentId;

		public IssueCreationPhotosPageViewModel(IViewModelEssentials viewModelEssentials,
			INavigationService navigationService,
			IIssueRepository issueRepository,
			ITorvalixDocumentRepository documentRepository,
			IDocumentLinkRepository documentLinkRepository,
			IDocumentUsageRepository documentUsageRepository,
			IUserSettingsRepository userSettingsRepository,
			ILinkHelper linkHelper,
			IAppMainReplicator appMainReplicator,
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
				issueRepository,
				userSettingsRepository,
				documentReplicator,
				messageQueueChecker,
				documentViewModelFactory,
				photoService,
				documentFilterService,
				eventSubscriber,
				AppPageType.Issue)
		{
			_documentUsageRepository = documentUsageRepository;
			_linkHelper = linkHelper;
			_appMainReplicator = appMainReplicator;
			// Fixed page setup: photos can be edited and sent, and no file can be attached. The
			// Next button stays hidden unless Initialize finds a checklist copy.
			IsEditable = true;
			IsAttachFileButtonVisible = false;
			IsSendDocumentsButtonVisible = true;
			IsNextButtonVisible = false;
			PageTitle = _res.Photos;

			// Two labelled groups, before and after, are created. BelongsDocumentToDocumentGroupA
			// still reports every document as group A.
			DocumentGroupA = new DocumentGroup(_res.BeforePhoto);
			DocumentGroupB = new DocumentGroup(_res.AfterPhoto);
		}

		/// <summary>
		/// IsWizard is true in this class, so both button-style properties return false on every
		/// platform.
		/// </summary>
		public override bool UseNormalButtons => Essentials.DeviceService.DeviceRuntimePlatform == "UWP" && !IsWizard;

		public override bool UseFloatingButtons => Essentials.DeviceService.DeviceRuntimePlatform != "UWP" && !IsWizard;
		
		public override bool IsWizard => true;

		protected override Veldatix.Base.App.Model.Enums.DocumentParentType DocumentParentType => Veldatix.Torvalix.App.Model.Enums.DocumentParentType.Issue;

		public override void Initialize(INavigationParameters parameters)
		{
			Essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				// Without a SystemId parameter nothing is initialised and no documents are loaded.
				if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
					return;

				ProjectId = parameters.RequireValue<Guid?>(NavigationParameterName.Project);
				_linkedToType = parameters.RequireValue<LinkedToType>(NavigationParameterName.LinkedToType);
				_linkedToId = parameters.RequireValue<Guid?>(NavigationParameterNameBase.SystemId);
				ParentId = parameters.RequireValue<Guid?>(NavigationParameterName.Issue);
				_checklistCopyId = parameters.RequireValue<Guid?>(NavigationParameterName.ChecklistCopy);

				// A Document parameter is present only when the wizard came through the pinpoint
				// page; navigateBackCount depends on it.
				if (parameters.ContainsKey(NavigationParameterName.Document))
					_documentId = parameters.GetValue<Guid?>(NavigationParameterName.Document);

				Parent = ParentRepository.GetById(ParentId);
				// A checklist copy that is neither null nor Guid.Empty switches the page from
				// "send" to "next". The wizard then goes on to the checklist lines and does not
				// finish here.
				if (_checklistCopyId != null && _checklistCopyId != Guid.Empty)
				{
					IsSendDocumentsButtonVisible = false;
					IsNextButtonVisible = true;
				}

				ReloadDocumentViewModels();
			});
		}

		protected override async Task SendDocuments()
		{
			// The project is posted through the main replicator before the wizard pages are popped
			// off the stack.
			_appMainReplicator.PostProject(ProjectId);
			await NavigationService.NavigateBack(navigateBackCount());
		}

		protected override async Task NavigateToNextPage()
		{
			var parameters = new NavigationParameters().
				Add(NavigationParameterNameBase.Title, Parent.Description.IsNullOrEmpty() ? _res.Issue : Parent.Description).
				Add(NavigationParameterName.Project, ProjectId).
				Add(NavigationParameterNameBase.SystemId, _checklistCopyId).
				Add(NavigationParameterNameBase.IsEditable, true).
				Add(NavigationParameterName.NavigateBackCount, navigateBackCount());

			await NavigationService.NavigateAsync(UiExperience.ChecklistCopyLinesPage, parameters);
		}

		protected override TorvalixDocumentViewModel CreateDocumentViewModel(Document document)
		{
			var viewModel = base.CreateDocumentViewModel(document);
			// Photos on this page cannot be linked from their view models.
			viewModel.IsLinkCommandEnabled = false;

			return viewModel;
		}

		protected override bool TryAddDocument(Document document)
		{
			// A null document, or one without a file name, is rejected before any usage is
			// written.
			if (document?.FileName == null)
				return false;

			// The usage record ties the photo to the issue as an IssuePhoto, within the current
			// project.
			var documentUsage = new DocumentUsage
			{
				ProjectId = ProjectId,
				LinkedToType = LinkedToType.Issue,
				LinkedToId = ParentId,
				DocumentId = document.SystemId,
				Usage = DocumentUsageType.IssuePhoto
			};

			// The usage is inserted with CreateOffline before the base class adds the document.
			_documentUsageRepository.Insert(documentUsage, Base.App.Model.Enums.InsertOptions.CreateOffline);

			return base.TryAddDocument(document);
		}

		protected override void DeleteDocument(int? idx)
		{
			var document = DocumentRepository.GetByIdx(idx);
			// Every usage of the document is removed, whatever item it is linked to, before the
			// base class deletes the document itself.
			var documentUsages = _documentUsageRepository.FindSet(x => x.DocumentId == document.SystemId).ToList();
			_documentUsageRepository.DeleteSet(documentUsages);
			base.DeleteDocument(idx);
		}

		protected override bool BelongsDocumentToDocumentGroupA(TorvalixDocumentViewModel documentViewModel) => true;

		/// <summary>
		/// Counts the wizard pages to pop. The count is 2 when no linked item holds registration
		/// documents. It is 3 when there is such an item but no drawing was chosen. It is 4 when a
		/// drawing was chosen, because the drawings and pinpoint pages also sit on the stack.
		/// </summary>
		private int navigateBackCount()
		{
			var linkedTo = _linkHelper.GetLinkedToContainingRegistrationDocuments(new[] { new LinkedTo(_linkedToType, _linkedToId) });

			int numberInPageStack = 2;
			if (linkedTo != null)
				numberInPageStack = !_documentId.IsNullOrEmpty() ? 4 : 3;

			return numberInPageStack;
		}
	}
}
