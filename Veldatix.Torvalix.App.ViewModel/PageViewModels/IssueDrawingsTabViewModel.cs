/*
 * Builds the list of drawings linked to the issues of one project for a tab page. Issues are
 * picked by the stored user settings' filter level and narrowed by status, type and responsible
 * person. The documents linked to the remaining issues are then narrowed by the search text and
 * wrapped in view models that carry a count of linked issues. The list reloads on construction on
 * tablets, on every page appearance and on each search change. On return from navigation it
 * reloads only if the settings changed after the page was left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Document = Veldatix.Base.App.Model.Models.Document;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public class IssueDrawingsTabViewModel : ComparableOverviewViewModelBase<IssueViewModel>, IPageAppearanceAware, INavigatedAware
	{
		private readonly IViewModelEssentials _essentials;
		private readonly INavigationService _navigationService;
		private readonly ITorvalixDocumentRepository _documentRepository;
		private readonly IDocumentUsageRepository _documentUsageRepository;
		private readonly IIssueRepository _issueRepository;
		private readonly IIssueLinkRepository _issueLinkRepository;
		private readonly IUserSettingsRepository _userSettingsRepository;
		private readonly ITorvalixDocumentViewModelFactory _documentViewModelFactory;
		private readonly IIssueFilterService _issueFilterService;
		private readonly Guid? _projectId;
		/// <summary>
		/// Blocks a second details navigation while one is under way; only OnPageAppearing clears
		/// it, so a tap is ignored until the page shows again.
		/// </summary>
		private bool _isNavigating;
		private string _searchFilter;
		private string _searchPlaceholder;
		private string _filterText;
		private bool _isFilterTextEnabled;
		/// <summary>
		/// Time the page was left; OnNavigatedTo compares it with the settings' LastModified and
		/// then clears it.
		/// </summary>
		private DateTime? _navigatedFromOn;
		/// <summary>
		/// Read by getIssues and filterIssues without a null check, so getUserSettings must run
		/// before any reload.
		/// </summary>
		private UserSettings _userSettings;

		public RangeObservableCollection<TorvalixDocumentViewModel> IssueDrawingViewModels { get; } = new RangeObservableCollection<TorvalixDocumentViewModel>();

		public DelegateCommand FilterCommand { get; }

		public string SearchFilter
		{
			get => _searchFilter;
			// The list is rebuilt on every assignment, even when the value is unchanged. An empty
			// or null search also restores the default placeholder.
			set
			{
				SetProperty(ref _searchFilter, value);
				if (String.IsNullOrEmpty(_searchFilter))
				{
					SearchPlaceholder = _res.msgSearchDrawings;
				}

				reloadViewModels();
			}
		}

		public string SearchPlaceholder
		{
			get => _searchPlaceholder;
			set => SetProperty(ref _searchPlaceholder, value);
		}

		public string FilterText
		{
			get => _filterText;
			set => SetProperty(ref _filterText, value);
		}

		public bool IsFilterTextEnabled
		{
			get => _isFilterTextEnabled;
			set => SetProperty(ref _isFilterTextEnabled, value);
		}

		public IssueDrawingsTabViewModel(IViewModelEssentials viewModelEssentials,
			INavigationService navigationService,
			ITorvalixDocumentRepository documentRepository,
			IDocumentUsageRepository documentUsageRepository,
			IIssueRepository issueRepository,
			IIssueLinkRepository issueLinkRepository,
			IUserSettingsRepository userSettingsRepository,
			ITorvalixDocumentViewModelFactory documentViewModelFactory,
			IIssueFilterService issueFilterService,
			Guid? projectId)
		{
			_essentials = viewModelEssentials;
			_navigationService = navigationService;
			_documentRepository = documentRepository;
			_documentUsageRepository = documentUsageRepository;
			_issueRepository = issueRepository;
			_issueLinkRepository = issueLinkRepository;
			_userSettingsRepository = userSettingsRepository;
			_documentViewModelFactory = documentViewModelFactory;
			_issueFilterService = issueFilterService;
			_projectId = projectId;

			FilterCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(openFilterPopup);
			SearchPlaceholder = _res.msgSearchDrawings;

			// Must come before reloadViewModels, which reads _userSettings.
			getUserSettings();
			// Only tablets load eagerly; other devices wait for OnPageAppearing.
			if (AppDevice.IsTablet())
			{
				reloadViewModels();
			}
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
			setNavigatedFromOn(DateTime.Now);
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			_essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				if (_navigatedFromOn.HasValue)
				{
					getUserSettings();
					// For example, leave at 10:00 and save the filter popup at 10:02: LastModified
					// is later, so the list reloads. An earlier LastModified keeps the current
					// list.
					if (_userSettings.LastModified > _navigatedFromOn)
					{
						reloadViewModels();
					}
					_navigatedFromOn = null;
				}
			});
		}

		public void OnPageAppearing()
		{
			getUserSettings();
			reloadViewModels();
			// Re-enables navigateToDetails once the page is visible again.
			_isNavigating = false;
		}

		public void OnPageDisappearing()
		{
			// nothing
		}

		private readonly EmbeddedResources _res = EmbeddedResources.Instance;

		/// <summary>
		/// Filtered issues give their ids, those ids select linked documents, and the search text
		/// trims the documents. Each document's count covers only links to issues that survived
		/// filtering. A drawing linked to three issues, one filtered out by status, shows a count
		/// of 2.
		/// </summary>
		private void reloadViewModels()
		{
			var issues = getIssues();
			issues = filterIssues(issues);
			
			var issueIds = issues.Select(x => x.SystemId).ToHashSet_();
			var documents = getDocuments(issueIds);
			documents = filterDocuments(documents);
			var torvalixDocumentViewModels = new List<TorvalixDocumentViewModel>();

			foreach (var document in documents)
			{
				// Runs one usage query per document on top of the query in getDocuments.
				var documentUsages = _documentUsageRepository.FindSet(x => x.DocumentId == document.SystemId && x.Usage == DocumentUsageType.Link &&
				                                                           x.LinkedToType == LinkedToType.TorvalixIssue)
					.Where(y => issueIds.Contains(y.LinkedToId));

				torvalixDocumentViewModels.Add(getDocumentViewModel(document)
					.AddIssueCount(documentUsages.Count()));
			}

			// Replaces the whole collection in one reset instead of per-item changes.
			IssueDrawingViewModels.ResetCollection(torvalixDocumentViewModels);
		}

		private IEnumerable<Document> getDocuments(HashSet<Guid?> issueIds)
		{
			// Distinct keeps a drawing linked to several issues from being fetched more than once.
			IEnumerable<Guid?> documentIds = _documentUsageRepository.FindSet(x => x.Usage == DocumentUsageType.Link && x.LinkedToType == LinkedToType.TorvalixIssue)
				.Where(y => issueIds.Contains(y.LinkedToId))
				.Select(z => z.DocumentId)
				.Distinct();

			return _documentRepository.FindSetByField<Document, Guid?>(nameof(Document.SystemId), documentIds);
		}

		private IEnumerable<Issue> getIssues()
		{
			// At Project level, issues are matched by their own ProjectId. Otherwise they come
			// through issue links that point at the project.
			if (_userSettings.IssueFilterLevel == IssueFilterLevelType.Project)
			{
				return _issueRepository.FindSet(x =>
					x.ProjectId == _projectId).ToList();
			}
			else
			{
				var issueIds = _issueLinkRepository.FindSet(x => x.LinkedToType == LinkedToType.Project &&
				                                                 x.LinkedToId == _projectId)
					.Select(x => x.IssueId);

				return _issueRepository.FindSetByField<Issue, Guid?>(nameof(Issue.SystemId), issueIds).ToList();
			}
		}

		private IEnumerable<Issue> filterIssues(IEnumerable<Issue> issues)
		{
			// Also updates the filter summary shown on the page as a side effect of each reload.
			var (isFilterEnabled, filterText) =
				_issueFilterService.GetFilterTextFromUserSetting(_userSettings, IssueFilterPopupPageViewModel.IssueLevelDictionary);
			IsFilterTextEnabled = isFilterEnabled;
			FilterText = filterText;

			var issueFilterStatuses = _userSettings.GetIssueFilterStatuses();
			// A null or empty status list applies no status filter.
			if (!issueFilterStatuses.IsNullOrEmpty())
			{
				issues = issues.Where(x => issueFilterStatuses.Contains(x.Status));
			}

			// Type and responsible person are checked only when set; a null setting leaves that
			// criterion open.
			if (_userSettings.IssueFilterType != null)
			{
				issues = issues.Where(x => x.IssueType == _userSettings.IssueFilterType);
			}

			if (_userSettings.IssueFilterResponsiblePerson != null)
			{
				issues = issues.Where(x => x.ResponsiblePerson == _userSettings.IssueFilterResponsiblePerson);
			}

			return issues;
		}

		private TorvalixDocumentViewModel getDocumentViewModel(Document document)
		{
			// Passes navigateToDetails as the callback the document view model uses when it is
			// opened.
			return _documentViewModelFactory.GetDocumentViewModel(document, _navigationService, _projectId, false, null, navigateToDetails);
		}

		private IEnumerable<Document> filterDocuments(IEnumerable<Document> documents)
		{
			// With no search text every document is kept.
			if (String.IsNullOrEmpty(SearchFilter))
				return documents;

			// Lowering both sides makes the match case-insensitive. A document matches if any of
			// description, file name or number contains the text.
			string filterInLowerCase = SearchFilter.ToLower();

			return documents.Where(x => containsFilter(x.Description, filterInLowerCase) ||
			                            containsFilter(x.FileName, filterInLowerCase) ||
			                            containsFilter(x.DocumentNo, filterInLowerCase));
		}

		private bool containsFilter(string value, string filter)
		{
			// Null or empty fields never match.
			return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
		}

		private async Task navigateToDetails(Guid? documentId)
		{
			if(_isNavigating)
				return;
			_isNavigating = true;
			var parameters = new NavigationParameters()
				.Add(NavigationParameterName.Document, documentId)
				.Add(NavigationParameterName.Project, _projectId);
			
			// Tablets publish TabletGoForwardRequested with the page name and parameters instead
			// of navigating here. Other devices push the details page through the navigation
			// service.
			if (AppDevice.IsTablet())
			{
				var tabletNavigationInfo = new NavigationInfo
				{
					UiExperience = UiExperience.IssueDrawingDetailsPage.ToString(),
					Parameters = parameters
				};
				_essentials.EventAggregator
					.GetEvent<TabletGoForwardRequested>()
					.Publish(tabletNavigationInfo);
			}
			else
			{
				await _navigationService.NavigateAsync(UiExperience.IssueDrawingDetailsPage, parameters);
			}
		}

		private async Task openFilterPopup()
		{
			INavigationParameters parameters = new NavigationParameters()
				.Add(NavigationParameterName.LinkedToType, LinkedToType.Project);
			await _navigationService.NavigateAsync(UiExperience.IssueFilterPopupPage.ToString(), parameters);
		}

		private void getUserSettings()
		{
			// Uses the first stored settings row, or a fresh default UserSettings when none exist,
			// so _userSettings is never null afterwards.
			_userSettings = _userSettingsRepository.FindAll().FirstOrDefault() ?? new UserSettings();
		}
    
		private void setNavigatedFromOn(DateTime? value)
		{
			_navigatedFromOn = value;
		}
	}
}
