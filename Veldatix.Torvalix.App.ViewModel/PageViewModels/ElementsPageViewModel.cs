/*
 * Lists the elements of one project as sorted view models, filtered by a case-insensitive search
 * on code or description. Initialize stores the project id from the navigation parameters, builds
 * the list and, on a tablet, opens the first element's details at once. Every change to
 * SearchFilter rebuilds the whole list from the repository. Element view models receive
 * updateTabletTitle as a callback: the first call pushes one breadcrumb and later calls update it.
 * OnNavigatedFrom removes that breadcrumb when the user goes back on a tablet.
 */
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ElementsPageViewModel : ComparableOverviewViewModelBase<ElementViewModel>, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IElementRepository _elementRepository;
        private readonly IElementViewModelFactory _elementViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;

        public event EventHandler PageNavigatedTablet;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ElementsPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IElementRepository elementRepository, IElementViewModelFactory elementViewModelFactory, IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _elementRepository = elementRepository;
            _elementViewModelFactory = elementViewModelFactory;
            _breadcrumbService = breadcrumbService;

            // The placeholder starts as the localized search hint, and the SearchFilter setter
            // restores it whenever the filter becomes empty.
            SearchPlaceholder = _res.msgSearchElements;
        }

        private string _searchFilter;
        public string SearchFilter
        {
            get { return _searchFilter; }
            set
            {
                // The value is stored before reloading because filterElements reads SearchFilter
                // through the property.
                SetProperty(ref _searchFilter, value);

                if (string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchElements;
                }

                // Runs on every assignment, even one that leaves the text unchanged, and queries
                // the repository again each time.
                reloadViewModels();
            }
        }

        private string _searchPlaceholder;
        public string SearchPlaceholder
        {
            get { return _searchPlaceholder; }
            set { SetProperty(ref _searchPlaceholder, value); }
        }

        private string _titleTablet;
        public string TitleTablet
        {
            get { return _titleTablet; }
            set { SetProperty(ref _titleTablet, value); }
        }

        /// <summary>
        /// Stays null until Initialize finds a project parameter.
        /// </summary>
        private Guid? _projectId;
        /// <summary>
        /// Each reload replaces its contents in one ResetCollection call rather than item by item.
        /// </summary>
        public RangeObservableCollection<ElementViewModel> ElementViewModels { get; } = new RangeObservableCollection<ElementViewModel>();

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(
                () =>
                {
                    // Without a project parameter nothing is loaded and the list stays empty.
                    if (!parameters.ContainsKey(NavigationParameterName.Project))
                    {
                        return;
                    }

                    _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);

                    reloadViewModels();
                    // Must follow reloadViewModels, since it opens the first entry of the list
                    // just built.
                    navigateToDetails();
                });
        }

        /// <summary>
        /// Holds Guid.Empty until updateTabletTitle pushes the first breadcrumb. After that it
        /// identifies that breadcrumb for updates and removal.
        /// </summary>
        private Guid _breadcrumbId;

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            var navigationMode = parameters.GetNavigationMode();

            // Only a back navigation pops this page's breadcrumb. Navigating forward keeps it, so
            // the path still includes this page.
            if (AppDevice.IsTablet() && navigationMode == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        { }

        public ElementViewModel GetViewModelToFocus()
        {
            // Throws on an empty list, so navigateToDetails checks Any first.
            return ElementViewModels.First();
        }

        private void reloadViewModels()
        {
            // Fetches the project's elements and applies the search filter, then inserts each new
            // view model at its sorted position before publishing the result. The factory gets the
            // navigation service and updateTabletTitle so each item can open its details and
            // report its title.
            var elements = _elementRepository.FindSet(x => x.ProjectId == _projectId);
            elements = filterElements(elements);

            var viewModels = new List<ElementViewModel>();

            foreach (var element in elements)
            {
                var viewModel = _elementViewModelFactory.GetElementViewModel(element, _navigationService, true, updateTabletTitle);
                addViewModelAtRightPosition(viewModel, viewModels);
            }

            ElementViewModels.ResetCollection(viewModels);
        }

        private IEnumerable<Element> filterElements(IEnumerable<Element> elements)
        {
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return elements;
            }

            // The filter is lowered once here and each field is lowered in containsFilter. For
            // example, "Wa" matches the code "WALL-01" because "wa" is found in "wall-01".
            var filterInLowerCase = SearchFilter.ToLower();

            // An element passes if either its code or its description contains the filter. The
            // Where is lazy and runs when reloadViewModels enumerates it.
            return elements.Where(x =>
                containsFilter(x.Code, filterInLowerCase) ||
                containsFilter(x.Description, filterInLowerCase));
        }

        private void addViewModelAtRightPosition(ElementViewModel viewModel, List<ElementViewModel> viewModels)
        {
            // GetInsertIndex comes from the base class and is given the list built so far, so the
            // final order is the one that method defines, whatever order the repository returns.
            var insertIndex = GetInsertIndex(viewModel, viewModels);
            viewModels.Insert(insertIndex, viewModel);
        }

        private bool containsFilter(string value, string filter)
        {
            // Null or empty fields never match, so any non-empty filter hides an element that has
            // neither code nor description.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        private void updateTabletTitle(string title)
        {
            // On phones the title is left alone and no breadcrumb is created.
            if (!AppDevice.IsTablet())
            {
                return;
            }

            // The first title pushes a breadcrumb keyed by this class name and keeps both its id
            // and the returned path. Later titles only rename that breadcrumb, so repeated calls
            // do not stack entries.
            if (_breadcrumbId == Guid.Empty)
            {
                (_breadcrumbId, TitleTablet) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
            }
            else
            {
                TitleTablet = _breadcrumbService.UpdateAndGetPath(_breadcrumbId, title);
            }
        }

        private void navigateToDetails()
        {
            // Details open automatically only on tablets and only when there is at least one
            // element.
            if (!AppDevice.IsTablet() || !ElementViewModels.Any())
            {
                return;
            }

            var viewModel = GetViewModelToFocus();
            viewModel.NavigateToDetailsCommand.Execute();

            // Raised after the details navigation starts so listeners in the tablet layout can
            // react. It is not raised when nothing was opened.
            PageNavigatedTablet?.Invoke(this, EventArgs.Empty);
        }
    }
}
