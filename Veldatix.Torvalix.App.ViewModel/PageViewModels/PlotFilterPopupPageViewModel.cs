/*
 * Edits the four plot list filters in a popup: phases and statuses are kept in user settings as
 * lists of enum ints, while house models and block numbers are kept on the current project as
 * lists of Guids. Initialize loads the project before the page is shown. Each navigate command
 * opens a picker popup that is prefilled with the current selection. When a picker returns,
 * OnNavigatedTo stores the picked values and rebuilds all four summary strings. Going back
 * publishes FilterUpdated. SafeAdditionalSettings writes the project only when it differs from the
 * stored copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
  public class PlotFilterPopupPageViewModel : FilterPopupPageViewModelBase, IInitialize, INavigatedAware
  {
    private readonly IProjectRepository _projectRepository;
    private readonly IHouseModelRepository _houseModelRepository;
    private readonly IPlotRepository _plotRepository;
    /// <summary>
    /// The project whose plot filters are being edited; its changes stay in memory until
    /// SafeAdditionalSettings saves them.
    /// </summary>
    private Project _project;
    /// <summary>
    /// These four backing fields hold the comma-joined summaries shown for each filter.
    /// </summary>
    private string _selectedPhasesDisplayNames;
    private string _selectedStatusesDisplayNames;
    private string _selectedHouseModelsDisplayNames;
    private string _selectedBlockNosDisplayNames;

    public PlotFilterPopupPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
      IUserSettingsRepository userSettingsRepository, IProjectRepository projectRepository,
      IHouseModelRepository houseModelRepository, IPlotRepository plotRepository,
      IEnumDictionary enumDictionary) : base(viewModelEssentials, navigationService, userSettingsRepository,
      enumDictionary)
    {
      _projectRepository = projectRepository;
      _houseModelRepository = houseModelRepository;
      _plotRepository = plotRepository;
      NavigateBackCommand = new DelegateCommand(navigateBack);
      NavigateToPhaseFilterCommand = new DelegateCommand(navigateToPhaseFilter);
      NavigateToStatusFilterCommand = new DelegateCommand(navigateToStatusFilter);
      NavigateToHouseModelFilterCommand = new DelegateCommand(navigateToHouseModelFilter);
      NavigateToBlockNoFilterCommand = new DelegateCommand(navigateToBlockNoFilter);
    }

    public DelegateCommand NavigateToPhaseFilterCommand { get; }
    public DelegateCommand NavigateToStatusFilterCommand { get; }
    public DelegateCommand NavigateToHouseModelFilterCommand { get; }
    public DelegateCommand NavigateToBlockNoFilterCommand { get; }

    /// <summary>
    /// Holds either the translated names of the selected phases or the localized "all phases" text.
    /// </summary>
    public string SelectedPhasesDisplayNames
    {
      get => _selectedPhasesDisplayNames;
      set => SetProperty(ref _selectedPhasesDisplayNames, value);
    }

    public string SelectedStatusesDisplayNames
    {
      get => _selectedStatusesDisplayNames;
      set => SetProperty(ref _selectedStatusesDisplayNames, value);
    }

    public string SelectedHouseModelsDisplayNames
    {
      get => _selectedHouseModelsDisplayNames;
      set => SetProperty(ref _selectedHouseModelsDisplayNames, value);
    }

    public string SelectedBlockNosDisplayNames
    {
      get => _selectedBlockNosDisplayNames;
      set => SetProperty(ref _selectedBlockNosDisplayNames, value);
    }

    public void Initialize(INavigationParameters parameters)
    {
      // Without the project parameter, _project stays unset, and every later use of _project here
      // depends on it being set.
      if (!parameters.ContainsKey(NavigationParameterName.Project)) return;
      var projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
      _project = _projectRepository.GetById(projectId);
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
      // Enum pickers send back EnumType with a List<int>, and item pickers send back ItemType with
      // a List<Guid>. The returned type decides which filter is updated. If a value is missing or
      // has another type, that filter keeps its old setting.
      if (parameters.TryGetValue(ItemPickedMessageBase.EnumType.ToString(), out Type enumType))
      {
        if (enumType == typeof(MaintenanceAndRenovationPhaseType))
        {
          if (parameters.TryGetValue(ItemPickedMessageBase.SelectedEnums.ToString(), out List<int> selectedEnums))
            UserSettings.SetPlotFilterMaintenanceAndRenovationPhases(selectedEnums);
        }
        else if (enumType == typeof(MaintenanceAndRenovationStatusType))
        {
          if (parameters.TryGetValue(ItemPickedMessageBase.SelectedEnums.ToString(), out List<int> selectedEnums))
            UserSettings.SetPlotFilterMaintenanceAndRenovationStatuses(selectedEnums);
        }
      }

      if (parameters.TryGetValue(ItemPickedMessageBase.ItemType.ToString(), out Type itemType))
      {
        // Block numbers are picked as plots, so a Plot item type means the selection holds
        // block-number entries.
        if (itemType == typeof(HouseModel))
        {
          if (parameters.TryGetValue(ItemPickedMessageBase.SelectedItems.ToString(),
            out List<Guid> selectedHouseModels))
            _project.SetPlotFilterHouseModels(selectedHouseModels);
        }
        else if (itemType == typeof(Plot))
        {
          if (parameters.TryGetValue(ItemPickedMessageBase.SelectedItems.ToString(), out List<Guid> selectedPlots))
            _project.SetPlotFilterBlockNos(selectedPlots);
        }
      }

      // All four summaries are rebuilt on every arrival, including the first one, when no picker
      // result is present, so the labels are filled when the popup opens.
      updateSelectedPhasesDisplayNames();
      updateSelectedStatusesDisplayNames();
      updateSelectedHouseModelsDisplayNames();
      updateSelectedBlockNosDisplayNames();
    }

    /// <summary>
    /// Resets both stores: the phase and status filters in user settings, and the house model and
    /// block number filters on the project.
    /// </summary>
    public override void DefaultUserSettings()
    {
      UserSettings.DefaultPlotFilter();
      _project.DefaultPlotFilter();
    }

    /// <summary>
    /// Reloads the saved project and compares it with the edited copy. Modify is called only when
    /// BecameDirty reports a difference.
    /// </summary>
    protected override void SafeAdditionalSettings()
    {
      var project = _projectRepository.GetById(_project.SystemId);
      if (_project.BecameDirty(project))
        _projectRepository.Modify(_project, false);
    }

    /// <summary>
    /// The FilterUpdated event is published only after the back navigation has been awaited.
    /// </summary>
    private async void navigateBack()
    {
      await NavigationService.GoBackAsync();
      Essentials.EventAggregator.GetEvent<FilterUpdated>().Publish();
    }

    /// <summary>
    /// The picker gets the current phase selection, so it opens preselected. Its result comes back
    /// through OnNavigatedTo.
    /// </summary>
    private async void navigateToPhaseFilter()
    {
      await NavigationService.NavigateAsync(UiExperienceBase.EnumsPickerPopup.ToString(), GetParameters());

      INavigationParameters GetParameters()
      {
        return new NavigationParameters()
          .Add(NavigationParameterNameBase.EnumType, typeof(MaintenanceAndRenovationPhaseType))
          .Add(NavigationParameterNameBase.SelectedEnums, UserSettings.GetPlotFilterMaintenanceAndRenovationPhases())
          .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.Phase);
      }
    }

    private async void navigateToStatusFilter()
    {
      await NavigationService.NavigateAsync(UiExperienceBase.EnumsPickerPopup.ToString(), GetParameters());

      INavigationParameters GetParameters()
      {
        return new NavigationParameters()
          .Add(NavigationParameterNameBase.EnumType, typeof(MaintenanceAndRenovationStatusType))
          .Add(NavigationParameterNameBase.SelectedEnums,
            UserSettings.GetPlotFilterMaintenanceAndRenovationStatuses())
          .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.Status);
      }
    }

    private async void navigateToHouseModelFilter()
    {
      // Lists only this project's house models, keyed by SystemId and shown by Description.
      var houseModels =
        _houseModelRepository.FindSet(x => x.ProjectId == _project.SystemId)
          .ToDictionary(x => x.SystemId, x => x.Description);
      await NavigationService.NavigateAsync(UiExperienceBase.ItemsPickerPopup.ToString(), GetParameters());

      INavigationParameters GetParameters()
      {
        return new NavigationParameters()
          .Add(NavigationParameterNameBase.ItemType, typeof(HouseModel))
          .Add(NavigationParameterNameBase.ItemDictionary, houseModels)
          .Add(NavigationParameterNameBase.SelectedItems, _project.GetPlotFilterHouseModels())
          .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.HouseModel);
      }
    }

    private async void navigateToBlockNoFilter()
    {
      // Keeps one plot per distinct BlockNo and uses that plot's SystemId as the key for the
      // block. For example, plots in blocks A, A and B give two entries, one for A and one for B.
      var plots = _plotRepository.FindSet(x => x.ProjectId == _project.SystemId)
        .DistinctBy_(x => x.BlockNo)
        .ToDictionary(x => x.SystemId, x => x.BlockNo);
      await NavigationService.NavigateAsync(UiExperienceBase.ItemsPickerPopup.ToString(), GetParameters());

      INavigationParameters GetParameters()
      {
        return new NavigationParameters()
          .Add(NavigationParameterNameBase.ItemType, typeof(Plot))
          .Add(NavigationParameterNameBase.ItemDictionary, plots)
          .Add(NavigationParameterNameBase.SelectedItems, _project.GetPlotFilterBlockNos())
          .Add(NavigationParameterNameBase.Title, EmbeddedResources.Instance.BlockNo);
      }
    }

    /// <summary>
    /// A null or empty selection means no phase filter, so the "all phases" text is shown.
    /// Otherwise each int is translated and the names are joined, for example two phases become
    /// "Name1, Name2".
    /// </summary>
    private void updateSelectedPhasesDisplayNames()
    {
      var selectedPhases = UserSettings.GetPlotFilterMaintenanceAndRenovationPhases();
      if (selectedPhases.IsNullOrEmpty())
      {
        SelectedPhasesDisplayNames = EmbeddedResources.Instance.AllPhases;
        return;
      }

      var phaseDisplayNames = selectedPhases.Select(x => EnumDictionary.GetTranslation(x));
      SelectedPhasesDisplayNames = string.Join(", ", phaseDisplayNames);
    }

    /// <summary>
    /// Works the same way as the phase summary, but falls back to the "all statuses" text.
    /// </summary>
    private void updateSelectedStatusesDisplayNames()
    {
      var selectedStatuses = UserSettings.GetPlotFilterMaintenanceAndRenovationStatuses();
      if (selectedStatuses.IsNullOrEmpty())
      {
        SelectedStatusesDisplayNames = EmbeddedResources.Instance.AllStatuses;
        return;
      }

      var statusDisplayNames = selectedStatuses.Select(x => EnumDictionary.GetTranslation(x));
      SelectedStatusesDisplayNames = string.Join(", ", statusDisplayNames);
    }

    /// <summary>
    /// An empty selection gives an empty string here, not an "all" label. Ids that no longer
    /// resolve to a house model are skipped, so the summary can list fewer names than there are
    /// selected ids.
    /// </summary>
    private void updateSelectedHouseModelsDisplayNames()
    {
      var selectedHouseModelIds = _project.GetPlotFilterHouseModels();
      if (selectedHouseModelIds.IsNullOrEmpty())
      {
        SelectedHouseModelsDisplayNames = string.Empty;
        return;
      }

      var houseModelDisplayNames = new List<string>();
      foreach (var houseModelId in selectedHouseModelIds)
        if (_houseModelRepository.TryGetById(houseModelId, out var houseModel))
          houseModelDisplayNames.Add(houseModel.Description);

      SelectedHouseModelsDisplayNames = string.Join(", ", houseModelDisplayNames);
    }

    /// <summary>
    /// Each stored id is a plot id, so the block number is read from that plot. Plots that cannot
    /// be found are skipped.
    /// </summary>
    private void updateSelectedBlockNosDisplayNames()
    {
      var selectedBlockNoIds = _project.GetPlotFilterBlockNos();
      if (selectedBlockNoIds.IsNullOrEmpty())
      {
        SelectedBlockNosDisplayNames = string.Empty;
        return;
      }

      var blockNoDisplayNames = new List<string>();
      foreach (var blockNoId in selectedBlockNoIds)
        if (_plotRepository.TryGetById(blockNoId, out var plot))
          blockNoDisplayNames.Add(plot.BlockNo);

      SelectedBlockNosDisplayNames = string.Join(", ", blockNoDisplayNames);
    }
  }
}
