/*
 * Shared base for the extension lines page and tab. It shows a plot's extension lines as a tree
 * and lets the user add lines by picking extensions. Subclasses set the Plot field and then call
 * ReloadViewModels. AddCommand opens the extensions picker for the plot's house model; when
 * navigation returns with the picked extension ids, OnNavigatedTo inserts a line for each new one
 * and rebuilds the tree. Any back navigation also rebuilds it, so changes made on deeper pages
 * appear on return.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Other;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using Plot = Veldatix.Torvalix.App.Model.Models.Plot;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class ExtensionLinesPageViewModelBase : ComparableOverviewViewModelBase<ExtensionLineViewModel>, INavigatedAware
    {
        protected IViewModelEssentials Essentials { get; }
        protected readonly INavigationService NavigationService;
        /// <summary>
        /// Set by subclasses before the first reload. ReloadViewModels, pickExtensions and
        /// addExtensionLines all read it.
        /// </summary>
        protected Plot Plot;

        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IExtensionRepository _extensionRepository;

        protected ExtensionLinesPageViewModelBase(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IExtensionLineRepository extensionLineRepository, IExtensionRepository extensionRepository, IExtensionLineViewModelFactory extensionLineViewModelFactory)
        {
            Essentials = viewModelEssentials;
            NavigationService = navigationService;

            _extensionLineRepository = extensionLineRepository;
            _extensionRepository = extensionRepository;

            AddCommand = viewModelEssentials.CommandFactory.CreateCommand(pickExtensions);

            // True only when the device service reports the UWP platform.
            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == Prism.AppModel.RuntimePlatform.UWP;

            ExtensionLineTreeViewModel = extensionLineViewModelFactory.GetExtensionLineTreeViewModel();
        }

        public DelegateCommand AddCommand { get; }

        public ExtensionLineTreeViewModel ExtensionLineTreeViewModel { get; set; }

        public bool IsUwp { get; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        { }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // One flag collects both reasons, so the tree is rebuilt only once even when
                // picked extensions arrive together with a back navigation.
                var reloadViewModels = false;

                // The picker returns its selection under the parameter named after
                // ItemPickedMessage.Extensions.
                if (parameters.TryGetValue(nameof(ItemPickedMessage.Extensions), out IEnumerable<Guid?> extensionIds))
                {
                    addExtensionLines(extensionIds);
                    reloadViewModels = true;
                }

                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    reloadViewModels = true;
                }

                if (reloadViewModels)
                {
                    ReloadViewModels();
                }
            });
        }

        protected void ReloadViewModels()
        {
            // Loads the tree for the current plot and passes its root to ReloadTree to refresh the
            // displayed tree.
            var rootViewModel = ExtensionLineTreeViewModel.LoadViewModels(Plot.SystemId, NavigationService);
            ExtensionLineTreeViewModel.ReloadTree(rootViewModel);
        }

        private void pickExtensions()
        {
            // The picker is given the plot's house model id, and its result comes back through
            // OnNavigatedTo.
            NavigationService.NavigateAsync(UiExperience.ExtensionsPickerPopup.ToString(), new NavigationParameters().Add(NavigationParameterName.HouseModel, Plot.HouseModelId));
        }

        private void addExtensionLines(IEnumerable<Guid?> extensionIds)
        {
            foreach (var extensionId in extensionIds)
            {
                // Skips an extension that already has a line on this plot, so picking it again
                // creates no duplicate.
                if (_extensionLineRepository.Exists(x => x.PlotId == Plot.SystemId && x.ExtensionId == extensionId))
                {
                    continue;
                }

                var extension = _extensionRepository.GetById(extensionId);

                // The same new id serves as both SystemId and OptionId, and the comments page
                // looks up a line's comments by OptionId.
                var extensionLineId = Guid.NewGuid();
                // Group ids and description are copied from the extension, the recording date is
                // today and all three quantities start empty.
                var extensionLine = new Model.Models.ExtensionLine
                {
                    SystemId = extensionLineId,
                    OptionId = extensionLineId,

                    ProjectId = Plot.ProjectId,
                    PlotId = Plot.SystemId,

                    MainGroupId = extension.MainGroupId,
                    GroupId = extension.GroupId,
                    SubGroupId = extension.SubGroupId,
                    ExtensionId = extensionId,

                    Description = extension.Description,

                    RecordingDate = DateTime.Today,

                    PreRecordingQuantity = null,
                    RecordingQuantity = null,
                    ProductionRecordingQuantity = null,
                };

                // Each line is inserted as soon as it is built, before the next picked id is
                // checked.
                _extensionLineRepository.Insert(extensionLine);
            }
        }
    }
}
