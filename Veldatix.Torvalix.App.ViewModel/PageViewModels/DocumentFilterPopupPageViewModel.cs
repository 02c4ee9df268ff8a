/*
 * Edits the document-type part of the document filter kept in user settings. The command builds a
 * dictionary with one document per distinct type, keyed by that document's SystemId. It preselects
 * the entries whose type is already stored and opens the generic items picker. When the picker
 * returns with a Document item type and selected ids, OnNavigatedTo maps each id back to its
 * document type and stores that list. On every navigation it then rebuilds the comma-separated
 * display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
	public class DocumentFilterPopupPageViewModel : FilterPopupPageViewModelBase, IInitialize, INavigatedAware
	{
		#region Fields

		private readonly IDocumentRepository _documentRepository;

		private string _selectedDocumentTypesDisplayNames;

		#endregion

		#region Constructors

		public DocumentFilterPopupPageViewModel(
			IViewModelEssentials viewModelEssentials, INavigationService navigationService,
			IUserSettingsRepository userSettingsRepository, IDocumentRepository documentRepository,
			IEnumDictionary enumDictionary)
			: base(viewModelEssentials, navigationService, userSettingsRepository, enumDictionary)
		{
			_documentRepository = documentRepository;
			NavigateToDocumentTypeFilterCommand = new DelegateCommand(navigateToDocumentTypeFilter);
		}

		#endregion

		#region Properties

		public DelegateCommand NavigateToDocumentTypeFilterCommand { get; }

		public string SelectedDocumentTypesDisplayNames
		{
			get { return _selectedDocumentTypesDisplayNames; }
			set { SetProperty(ref _selectedDocumentTypesDisplayNames, value); }
		}

		#endregion

		#region Methods

		public void Initialize(INavigationParameters parameters)
		{
			// do nothing
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
			// do nothing
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			// Both the Document item type and a selected-id list are required. Any other
			// navigation skips saving but still refreshes the display text.
			if (parameters.TryGetValue<Type>(ItemPickedMessageBase.ItemType.ToString(), out var itemType) &&
				itemType == typeof(Document) && parameters.TryGetValue<List<Guid>>(ItemPickedMessageBase.SelectedItems.ToString(), out var selectedItems))
			{
				var documentTypes = new List<string>();
				foreach (var selectedItem in selectedItems)
				{
					// Ids that no longer resolve to a document are skipped. Because each picker
					// key is one representative document per type, each resolved id yields exactly
					// its type.
					if (_documentRepository.TryGetById(selectedItem, out var document))
					{
						documentTypes.Add(document.DocumentType);
					}
				}

				UserSettings.SetDocumentFilterDocumentTypes(documentTypes);
			}

			updateSelectedDocumentTypesDisplayNames();
		}

		public override void DefaultUserSettings()
		{
			UserSettings.DefaultDocumentFilter();
		}

		private async void navigateToDocumentTypeFilter()
		{
			// The picker works with Guid keys, so each distinct DocumentType is keyed by the
			// SystemId of the document DistinctBy_ kept for that type, and the type name is the
			// shown value.
			var itemDictionary = _documentRepository.FindAll().DistinctBy_(x => x.DocumentType)
													.ToDictionary(x => x.SystemId, x => x.DocumentType);

			var selectedDocumentTypes = UserSettings.GetDocumentFilterDocumentTypes();
			// Example: stored types ["Plan","Photo"] and dictionary {g1:"Plan", g2:"Report"} give
			// selected [g1]. "Photo" is not preselected because no document of that type exists
			// now.
			var selected = new List<Guid?>();
			foreach (var item in itemDictionary)
			{
				if (selectedDocumentTypes.Contains(item.Value))
				{
					selected.Add(item.Key);
				}
			}

			await NavigationService.NavigateAsync(UiExperienceBase.ItemsPickerPopup.ToString(),
										new NavigationParameters().
											 Add(NavigationParameterNameBase.ItemType, typeof(Document)).
											 Add(NavigationParameterNameBase.ItemDictionary, itemDictionary).
											 Add(NavigationParameterNameBase.SelectedItems, selected).
											 Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.DocumentType));
		}

		private void updateSelectedDocumentTypesDisplayNames()
		{
			var selectedDocumentTypes = UserSettings.GetDocumentFilterDocumentTypes();

			// A null or empty setting shows an empty string. Otherwise ["Plan","Photo"] is shown
			// as "Plan, Photo".
			if (selectedDocumentTypes.IsNullOrEmpty())
			{
				SelectedDocumentTypesDisplayNames = string.Empty;
				return;
			}

			SelectedDocumentTypesDisplayNames = string.Join(", ", selectedDocumentTypes);
		}

		#endregion
	}
}
