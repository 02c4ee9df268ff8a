/*
 * Shows the lines of one application as a searchable list and opens an extra-receipt popup for the
 * selected line. The constructor looks up the application once, then builds the list. Each set of
 * SearchFilter rebuilds the list from the repository and clears the selection. The selection
 * decides IsAddAllowed, which AddCommand checks before it navigates. While the page is shown on
 * non-tablet devices, an ExtraReceiptAdded event for this application triggers another rebuild.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ApplicationLinesTabViewModel : ComparableOverviewViewModelBase<ApplicationLineViewModel>, 
        IPageAppearanceAware
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private readonly INavigationService _navigationService;

        private readonly IApplicationLineRepository _applicationLineRepository;

        private readonly IApplicationLineViewModelFactory _applicationLineViewModelFactory;

        private readonly IEventSubscriber _eventSubscriber;

        private readonly Application _application;

        public RangeObservableCollection<ApplicationLineViewModel> ApplicationLineViewModels { get; } =
            new RangeObservableCollection<ApplicationLineViewModel>();

        public ApplicationLinesTabViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, IApplicationRepository applicationRepository,
            IApplicationLineRepository applicationLineRepository,
            IApplicationLineViewModelFactory applicationLineViewModelFactory, IEventSubscriber eventSubscriber,
            Guid? applicationId,
            bool isEditable)
        {
            _navigationService = navigationService;
            _applicationLineRepository = applicationLineRepository;
            _applicationLineViewModelFactory = applicationLineViewModelFactory;
            _eventSubscriber = eventSubscriber;
            IsEditable = isEditable;

            AddCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(
                navigateToExtraReceiptCreationPage);
            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == Prism.AppModel.RuntimePlatform.UWP;
            SearchPlaceholder = _res.msgSearchApplicationLines;
            // If the lookup fails, _application is set to null. The list then stays empty and
            // IsAddAllowed stays false. So getViewModel, which reads _application.AmountsOnly, is
            // reached only when an application was found.
            if (!applicationRepository.TryGetById(applicationId, out _application))
            {
                _application = null;
            }

            // Builds the first list before any search text exists, so every line of the
            // application is shown.
            reloadViewModels();
        }

        public DelegateCommand AddCommand { get; }
        public bool IsUwp { get; }

        private string _searchFilter;

        public string SearchFilter
        {
            get { return _searchFilter; }
            set
            {
                SetProperty(ref _searchFilter, value);
                // Clearing the search brings back the default placeholder text. The reload below
                // runs on every set, because the result of SetProperty is ignored.
                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchApplicationLines;
                }

                reloadViewModels();
            }
        }

        private string _searchPlaceholder;

        public string SearchPlaceholder
        {
            get { return _searchPlaceholder; }
            set { SetProperty(ref _searchPlaceholder, value); }
        }

        private ApplicationLineViewModel _selectedViewModel;

        public ApplicationLineViewModel SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                SetProperty(ref _selectedViewModel, value);
                // Recomputed on each selection change. It needs an editable tab, a selected line,
                // a found application and ExtraReceiptsAllowed on that application. When a reload
                // sets the selection to null, this becomes false.
                IsAddAllowed = IsEditable && _selectedViewModel != null && _application != null &&
                               _application.ExtraReceiptsAllowed;
            }
        }
        private bool _isAddAllowed;

        public bool IsAddAllowed
        {
            get { return _isAddAllowed; }
            set { SetProperty(ref _isAddAllowed, value); }
        }
        
        public void OnPageAppearing()
        {
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
            unsubscribeFromEvents();
        }

        /// <summary>
        /// Queries the application's lines sorted by PurchaseLineLineNo and applies the search
        /// filter. It then wraps each line in a view model from the factory. The collection is
        /// replaced in one reset, and the selection is cleared, which also clears IsAddAllowed.
        /// </summary>
        private void reloadViewModels()
        {
            List<ApplicationLine>
                applicationLines = _application != null ? _applicationLineRepository
                    .FindSet(x => x.ApplicationId == _application.SystemId)
                    .OrderBy(x => x.PurchaseLineLineNo)
                    .ToList()
                    
                : new List<ApplicationLine>();

            applicationLines = filterApplicationLines(applicationLines).ToList();

            List<ApplicationLineViewModel> newVms = new List<ApplicationLineViewModel>();
            foreach (var applicationLine in applicationLines)
            {
                newVms.Add(getViewModel(applicationLine));
            }

            ApplicationLineViewModels.ResetCollection(newVms);
            SelectedViewModel = null;
        }

        private IEnumerable<ApplicationLine> filterApplicationLines(
            IEnumerable<ApplicationLine> applicationLines)
        {
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return applicationLines;
            }

            // Matching ignores case because both sides are lowercased. For example, the filter
            // "Pipe" matches the description "Steel PIPE". A line with a null or empty Description
            // never matches.
            string filterInLowerCase = SearchFilter.ToLower();
            return applicationLines.Where(x =>
                containsFilter(x.Description, filterInLowerCase));
        }

        private ApplicationLineViewModel getViewModel(ApplicationLine applicationLine)
        {
            // The factory receives the application's AmountsOnly flag and this tab's IsEditable
            // flag for every line.
            return _applicationLineViewModelFactory
                .GetApplicationLineViewModel(applicationLine, _navigationService, _application.AmountsOnly, IsEditable);
        }

        private bool containsFilter(string value, string filter)
        {
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private async Task navigateToExtraReceiptCreationPage()
        {
            // Checks the selection and IsAddAllowed again, so running the command without an
            // allowed selection does nothing.
            if (SelectedViewModel == null || !IsAddAllowed)
            {
                return;
            }

            // The popup receives the selected line's SystemId and the ProjectId of its entity.
            INavigationParameters parameters = new NavigationParameters()
                .Add(NavigationParameterNameBase.SystemId, SelectedViewModel.Entity.SystemId)
                .Add(NavigationParameterName.Project, SelectedViewModel.Entity.ProjectId);
            await _navigationService.NavigateAsync(UiExperience.ExtraReceiptCreationPopupPage, parameters);
        }

        private void subscribeToEvents()
        {
            // The handler is registered only when the device is not a tablet. Unsubscribing below
            // happens whatever the device is.
            if (!AppDevice.IsTablet())
            {
                _eventSubscriber.SubscribeToEvent<ExtraReceiptAdded, Guid?>(id =>
                {
                    // Ignores events for other applications. It also ignores all events when no
                    // application was found.
                    if ((_application == null || _application.SystemId != id))
                    {
                        return;
                    }

                    reloadViewModels();
                });
            }
        }

        private void unsubscribeFromEvents()
        {
            _eventSubscriber.UnsubscribeFromEvent<ExtraReceiptAdded, Guid?>();
        }
    }
}
