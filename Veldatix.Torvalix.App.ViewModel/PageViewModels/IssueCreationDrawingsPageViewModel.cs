/*
 * Lists the image drawings registered on the item an issue is linked to and moves the
 * issue-creation wizard on from that choice. Initialize and OnNavigatedTo fill DocumentViewModels
 * through reloadViewModels. getDocuments resolves the link with ILinkHelper, then goes from
 * drawing usages to documents. Tapping a drawing, or running NextCommand, calls
 * navigateToNextPage. It first removes the issue's leftover drawing usages and then opens the
 * pinpoint page for the chosen drawing, or the photos page when none was chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Commands;
using Prism.Navigation;
using Prism.Mvvm;
using Document = Veldatix.Base.App.Model.Models.Document;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public class IssueCreationDrawingsPageViewModel : BindableBase, IInitialize, INavigatedAware
	{
		private readonly IViewModelEssentials _essentials;
		private readonly INavigationService _navigationService;
		private readonly ITorvalixDocumentRepository _documentRepository;
		private readonly IDocumentUsageRepository _documentUsageRepository;
		private readonly ILinkHelper _linkHelper;
		private readonly ITorvalixDocumentViewModelFactory _torvalixDocumentViewModelFactory;
		private Guid? _projectId;
		private LinkedToType _linkedToType;
		private Guid? _linkedToId;
		private Guid? _issueId;
		private Guid? _checklistCopyId;
		/// <summary>
		/// Blocks repeated navigation while a move to the next page is in progress; set in
		/// navigateToNextPage and cleared in OnNavigatedFrom.
		/// </summary>
		private bool _isNavigating;

		public RangeObservableCollection<TorvalixDocumentViewModel> DocumentViewModels { get; } = new RangeObservableCollection<TorvalixDocumentViewModel>();

		public IssueCreationDrawingsPageViewModel(IViewModelEssentials viewModelEssentials,
			INavigationService navigationService,
			ITorvalixDocumentRepository documentRepository,
			IDocumentUsageRepository documentUsageRepository,
			ILinkHelper linkHelper,
			ITorvalixDocumentViewModelFactory torvalixDocumentViewModelFactory)
		{
			_essentials = viewModelEssentials;
			_navigationService = navigationService;
			_documentRepository = documentRepository;
			_documentUsageRepository = documentUsageRepository;
			_linkHelper = linkHelper;
			_torvalixDocumentViewModelFactory = torvalixDocumentViewModelFactory;
			
			// The command runs the parameterless overload, so it always takes the "no drawing
			// chosen" path.
			NextCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToNextPage);
		}

		public DelegateCommand NextCommand { get; }

		/// <summary>
		/// Reads the wizard context that every later page also receives. It then builds the list
		/// once; the work runs inside the essentials' TryCatchMethod wrapper.
		/// </summary>
		public void Initialize(INavigationParameters parameters)
		{
			_essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				_projectId = parameters.RequireValue<Guid?>(NavigationParameterName.Project);
				_linkedToType = parameters.RequireValue<LinkedToType>(NavigationParameterName.LinkedToType);
				_linkedToId = parameters.RequireValue<Guid?>(NavigationParameterNameBase.SystemId);
				_issueId = parameters.RequireValue<Guid?>(NavigationParameterName.Issue);
				_checklistCopyId = parameters.RequireValue<Guid?>(NavigationParameterName.ChecklistCopy);

				reloadViewModels();
			});
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
			_isNavigating = false;
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			// On a back navigation the list is rebuilt, because usages may have been deleted while
			// the later pages were open.
			if (parameters.GetNavigationMode() == NavigationMode.Back)
			{
				reloadViewModels();
			}
		}

		/// <summary>
		/// Keeps only documents whose file name passes isImage. ResetCollection then replaces the
		/// collection's contents in one step.
		/// </summary>
		private void reloadViewModels()
		{
			var viewModels = getDocuments().Where(document => isImage(document.FileName))
				.Select(document => _torvalixDocumentViewModelFactory.GetDocumentViewModel(document, _navigationService, _projectId, false, null, navigateToNextPage))
				.ToList();

			DocumentViewModels.ResetCollection(viewModels);
		}

		private IEnumerable<Document> getDocuments()
		{
			// The helper may map the issue's link to another item that holds the registration
			// documents; drawings are read from the item it returns.
			var linkedTo = _linkHelper.GetLinkedToContainingRegistrationDocuments(new[] { new LinkedTo(_linkedToType, _linkedToId) });

			if (linkedTo == null)
				return null;

			// Only usages of type RegistrationDrawings on that item are used, and each one is
			// turned into its document with GetById.
			return _documentUsageRepository
				.FindSet(x => x.LinkedToType == linkedTo.LinkedToType && x.LinkedToId == linkedTo.LinkedToId && x.Usage == DocumentUsageType.RegistrationDrawings)
				.Select(x => x.DocumentId)
				.Select(x => _documentRepository.GetById(x));
		}


		private async Task navigateToNextPage()
		{
			// Guid.Empty stands for "no drawing selected". Because it matches no document id, the
			// cleanup below removes every IssueDrawing usage of the issue.
			await navigateToNextPage(Guid.Empty);
		}

		private async Task navigateToNextPage(Guid? documentId)
		{
			if (_isNavigating)
				return;
		
			_isNavigating = true;

			// hack: Delete unused DocumentUsages. These are added when user selects a document but goes back without attaching it.
			var documentUsages = _documentUsageRepository.FindSet(x => x.LinkedToType == LinkedToType.Issue && x.LinkedToId == _issueId && x.DocumentId != documentId && x.Usage == DocumentUsageType.IssueDrawing).ToList();
			_documentUsageRepository.DeleteSet(documentUsages);

			// The same five values that Initialize required are passed on, so the next page can
			// read them the same way.
			var parameters = new NavigationParameters().
				Add(NavigationParameterName.Project, _projectId).
				Add(NavigationParameterName.LinkedToType, _linkedToType).
				Add(NavigationParameterNameBase.SystemId, _linkedToId).
				Add(NavigationParameterName.Issue, _issueId).
				Add(NavigationParameterName.ChecklistCopy, _checklistCopyId);

			if (documentId.IsNullOrEmpty())
				await _navigationService.NavigateAsync(UiExperience.IssueCreationPhotosPage, parameters);
			else
			{
				parameters.Add(NavigationParameterName.Document, documentId);
				await _navigationService.NavigateAsync(UiExperience.IssueCreationPinpointPage, parameters);
			}
		}

		private bool isImage(string filename)
		{
			// The check lower-cases the name and ignores case, so "Plan.JPG" matches ".jpg"; any
			// other extension, such as ".pdf", is left out.
			return new[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tiff" }.Any(extension => filename.ToLower().EndsWith(extension));
		}
	}
}
