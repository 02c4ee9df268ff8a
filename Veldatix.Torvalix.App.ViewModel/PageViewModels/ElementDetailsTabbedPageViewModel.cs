/*
 * Backs the tabbed element details page by building its documents, checklist copies and issues
 * tabs from factories. Each factory receives the same navigation service, element id, project id
 * and editability read from the navigation parameters. On phones it also keeps a breadcrumb path
 * as the page title. setTitle pushes an entry and remembers its id, and OnNavigatedFrom removes
 * that entry on back navigation. On tablets both breadcrumb steps are skipped.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	/// <summary>
	/// Page ViewModel for the tabbed element details page.
	/// </summary>
	public class ElementDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware
	{
		#region Fields

		private readonly EmbeddedResources _res = EmbeddedResources.Instance;
		private readonly IViewModelEssentials _essentials;
		private readonly INavigationService _navigationService;
		private readonly IElementDocumentsTabViewModelFactory _elementDocumentsTabViewModelFactory;
		private readonly IChecklistCopiesTabViewModelFactory _checklistCopiesTabViewModelFactory;
		private readonly IIssuesTabViewModelFactory _issuesTabViewModelFactory;
		private readonly IBreadcrumbService _breadcrumbService;
		private string _title;
		private ElementDocumentsTabViewModel _elementDocumentsTabViewModel;
		private ChecklistCopiesTabViewModel _checklistCopiesTabViewModel;
		private IssuesTabViewModel _issuesTabViewModel;
		/// <summary>
		/// Id of the breadcrumb entry pushed by setTitle, kept so that OnNavigatedFrom removes the
		/// same entry.
		/// </summary>
		private System.Guid _breadcrumbId;

		#endregion

		#region Constructors

		public ElementDetailsTabbedPageViewModel(
			IViewModelEssentials viewModelEssentials, INavigationService navigationService,
			IElementDocumentsTabViewModelFactory elementDocumentsTabViewModelFactory,
			IChecklistCopiesTabViewModelFactory checklistCopiesTabViewModelFactory,
			IIssuesTabViewModelFactory issuesTabViewModelFactory, IBreadcrumbService breadcrumbService)
		{
			_essentials = viewModelEssentials;
			_navigationService = navigationService;
			_elementDocumentsTabViewModelFactory = elementDocumentsTabViewModelFactory;
			_checklistCopiesTabViewModelFactory = checklistCopiesTabViewModelFactory;
			_issuesTabViewModelFactory = issuesTabViewModelFactory;
			_breadcrumbService = breadcrumbService;
		}

		#endregion

		#region Properties

		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public ElementDocumentsTabViewModel ElementDocumentsTabViewModel
		{
			get { return _elementDocumentsTabViewModel; }
			set { SetProperty(ref _elementDocumentsTabViewModel, value); }
		}

		public ChecklistCopiesTabViewModel ChecklistCopiesTabViewModel
		{
			get { return _checklistCopiesTabViewModel; }
			set { SetProperty(ref _checklistCopiesTabViewModel, value); }
		}

		public IssuesTabViewModel IssuesTabViewModel
		{
			get { return _issuesTabViewModel; }
			set { SetProperty(ref _issuesTabViewModel, value); }
		}

		#endregion

		#region Methods

		public void Initialize(INavigationParameters parameters)
		{
			_essentials.LoggedMethodRunner.TryCatchMethod(() =>
			{
				// SystemId carries the element id. Without it no tab is created and the three tab
				// properties keep their previous values.
				if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
				{
					return;
				}

				if (parameters.ContainsKey(NavigationParameterNameBase.Title))
				{
					setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));
				}

				// Project and SystemId are read as nullable Guids and passed unchanged to every
				// tab factory.
				var projectId = parameters.GetValue<System.Guid?>(NavigationParameterName.Project);
				var elementId = parameters.GetValue<System.Guid?>(NavigationParameterNameBase.SystemId);
				var isEditable = parameters.GetIsEditable();

				if (parameters.ContainsKey(NavigationParameterNameBase.Title))
				{
					setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));
				}

				// Each tab view model is assigned through its property setter, so the tabbed page
				// is notified when it is replaced.
				ElementDocumentsTabViewModel = _elementDocumentsTabViewModelFactory
											   .GetDocumentsTabViewModel(_navigationService, elementId, isEditable);

				// Checklist copies are linked to the element through LinkedToType.Element and the
				// element id.
				ChecklistCopiesTabViewModel = _checklistCopiesTabViewModelFactory
											  .GetChecklistCopiesTabViewModel(_navigationService, projectId, LinkedToType.Element,
																			  elementId, null, null, isEditable);

				// The issues tab gets the localized Issues text and the same element link as the
				// checklist tab.
				IssuesTabViewModel = _issuesTabViewModelFactory
									 .GetIssuesTabViewModel(_navigationService, projectId, LinkedToType.Element, elementId,
															isEditable, _res.Issues);
			});
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
			// Tablets never push a breadcrumb in setTitle, so there is nothing to remove here.
			if (AppDevice.IsTablet())
			{
				return;
			}

			// Click on back button
			if (parameters.GetNavigationMode() == NavigationMode.Back)
			{
				// Only a back navigation pops the entry. Forward navigation keeps it, so deeper
				// pages extend the path shown in their titles.
				_breadcrumbService.Remove(_breadcrumbId);
			}
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			// do nothing
		}

		private void setTitle(string title)
		{
			if (AppDevice.IsTablet())
			{
				return;
			}

			(_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
		}

		#endregion
	}
}
