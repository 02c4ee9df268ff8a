/*
 * Shows a project's deliveries grouped under their plots, with a text search and, on tablets,
 * automatic opening of the first delivery and a breadcrumb title. Initialize reads the project id
 * from the navigation parameters and triggers the first load, and after that each assignment to
 * SearchFilter rebuilds the whole list. A rebuild queries deliveries and plots from the
 * repositories, keeps deliveries whose plot matches the search, orders them by plot and delivery
 * number, and wraps each delivery in a view model from the factory. The factory receives
 * updateTabletTitle as a callback, so a delivery view model can set the tablet breadcrumb title.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Other;
using Veldatix.Torvalix.Shared.Model.Services;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class DeliveriesPageViewModel : ComparableOverviewViewModelBase<DeliveryViewModel>, IInitialize, INavigatedAware
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IPlotRepository _plotRepository;
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IDeliveryViewModelFactory _deliveryViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;

        private string _searchFilter;
        private string _searchPlaceholder;
        private string _titleTablet;
        private Guid? _projectId;
        /// <summary>
        /// Guid.Empty until updateTabletTitle first pushes a breadcrumb; once set, later titles
        /// update that entry instead of pushing a new one.
        /// </summary>
        private Guid _breadcrumbId;

        /// <summary>
        /// Raised by navigateToDetails after it has opened the first delivery on a tablet.
        /// </summary>
        public event EventHandler PageNavigatedTablet;

        public DeliveriesPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPlotRepository plotRepository,
            IDeliveryRepository deliveryRepository, IDeliveryViewModelFactory deliveryViewModelFactory, IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _plotRepository = plotRepository;
            _deliveryRepository = deliveryRepository;
            _deliveryViewModelFactory = deliveryViewModelFactory;
            _breadcrumbService = breadcrumbService;

            SearchPlaceholder = _res.msgSearchDeliveries;
        }

        public RangeObservableCollection<DeliveryViewModelGroup> DeliveryViewModelGroups { get; } = new RangeObservableCollection<DeliveryViewModelGroup>();

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // The result of SetProperty is ignored, so the list is rebuilt on every
                // assignment, even when the value has not changed.
                SetProperty(ref _searchFilter, value);

                // Clearing the search restores the default placeholder text from the embedded
                // resources.
                if(string.IsNullOrEmpty(_searchFilter))
                {
                    SearchPlaceholder = _res.msgSearchDeliveries;
                }

                reloadViewModels();
            }
        }

        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
        }

        public string TitleTablet
        {
            get => _titleTablet;
            set => SetProperty(ref _titleTablet, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a Project parameter the method returns before loading, so _projectId
                // stays null and DeliveryViewModelGroups stays empty.
                if(!parameters.ContainsKey(NavigationParameterName.Project))
                {
                    return;
                }

                _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);

                reloadViewModels();

                // Must run after reloadViewModels, because it reads the groups that the reload
                // fills.
                navigateToDetails();
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // On tablets, navigating forward to a new page removes this page's breadcrumb entry.
            if(AppDevice.IsTablet() && parameters.GetNavigationMode() == NavigationMode.New)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters) { }

        /// <summary>
        /// Returns null only when there are no groups; a group built by reloadViewModels is never
        /// empty, because each comes from a GroupBy key with at least one delivery, so First does
        /// not throw.
        /// </summary>
        public DeliveryViewModel GetViewModelToFocus()
        {
            var firstGroup = DeliveryViewModelGroups.FirstOrDefault();

            if(firstGroup == null)
            {
                return null;
            }

            return firstGroup.First();
        }

        private void reloadViewModels()
        {
            var updatedDeliveryViewModelGroups = new List<DeliveryViewModelGroup>();
            var deliveries = _deliveryRepository.FindSet(x => x.ProjectId == _projectId);

            // Filtering runs before ordering, so only the remaining deliveries are sorted.
            deliveries = filterDeliveries(deliveries);

            // Plots are sorted by their number as text, so the numbers "1", "10" and "2" sort in
            // that order.
            var plots = _plotRepository.FindSet(x => x.ProjectId == _projectId).OrderBy(x => x.No).ToList();

            // Deliveries are ordered by where their plot sits in that sorted list, then by their
            // own number; with the plots above, deliveries of plot "10" come before those of plot
            // "2".
            deliveries = deliveries.OrderBy(x => plots.IndexOf(plot => plot.SystemId == x.PlotId)).ThenBy(x => x.No);

            // GroupBy keeps the order in which keys first appear, so the groups follow the plot
            // order set above.
            var deliveriesGroupedDictionary = deliveries.GroupBy(x => x.PlotId);

            foreach(var deliveriesGroup in deliveriesGroupedDictionary)
            {
                // Builds the group header from the plot whose SystemId equals the group's PlotId.
                var viewModelGroup = getDeliveryViewModelGroup(deliveriesGroup.Key);

                foreach(var delivery in deliveriesGroup)
                {
                    // Each view model is inserted at the index that the base class's
                    // GetInsertIndex returns, not simply appended.
                    addViewModelAtRightPosition(getViewModel(delivery, viewModelGroup.PlotNo), viewModelGroup);
                }

                updatedDeliveryViewModelGroups.Add(viewModelGroup);
            }

            // The fully built groups replace the bound collection's contents in one call.
            DeliveryViewModelGroups.ResetCollection(updatedDeliveryViewModelGroups);
        }

        /// <summary>
        /// Returns the deliveries unchanged when the search is empty. Otherwise it keeps those
        /// whose plot's number, buyer name or address contains the search text, ignoring case by
        /// lower-casing both sides. For example, the search "OAK" becomes "oak" and matches a plot
        /// at "12 Oak Lane", so every delivery on that plot stays.
        /// </summary>
        private IEnumerable<Delivery> filterDeliveries(IEnumerable<Delivery> deliveries)
        {
            if(string.IsNullOrEmpty(SearchFilter))
            {
                return deliveries;
            }

            var filterInLowerCase = SearchFilter.ToLower();

            // Loads the project's plots again, separately from the list that reloadViewModels
            // sorts.
            var plots = _plotRepository.FindSet(x => x.ProjectId == _projectId).ToList();

            plots = plots
                .Where(x => containsFilter(x.No, filterInLowerCase) ||
                containsFilter(x.BuyerName, filterInLowerCase) ||
                containsFilter(x.Address, filterInLowerCase)).ToList();

            // The result is a deferred query that is evaluated when the caller enumerates it.
            return deliveries.Where(delivery => plots.Exists(plot => plot.SystemId == delivery.PlotId));
        }

        private DeliveryViewModelGroup getDeliveryViewModelGroup(Guid? key)
        {
            var plot = _plotRepository.FindSet(x => x.SystemId == key).FirstOrDefault();

            return new DeliveryViewModelGroup(key, plot);
        }

        private DeliveryViewModel getViewModel(Delivery delivery, string plotNo)
        {
            // Passes the plot number and updateTabletTitle, so the delivery view model can report
            // a title for the tablet breadcrumb.
            return _deliveryViewModelFactory.GetDeliveryViewModel(delivery, _navigationService, plotNo, true, updateTabletTitle);
        }

        private void addViewModelAtRightPosition(DeliveryViewModel viewModel, DeliveryViewModelGroup viewModelGroup)
        {
            var index = GetInsertIndex(viewModel, viewModelGroup);

            viewModelGroup.Insert(index, viewModel);
        }

        private bool containsFilter(string value, string filter)
        {
            // Null or empty values never match; the caller passes the filter already lower-cased.
            return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
        }

        /// <summary>
        /// Does nothing on phones. The first call pushes a breadcrumb named after this type and
        /// stores both its id and the returned path, which becomes TitleTablet; later calls update
        /// that entry and take the new path.
        /// </summary>
        private void updateTabletTitle(string title)
        {
            if(!AppDevice.IsTablet())
            {
                return;
            }

            if(_breadcrumbId == Guid.Empty)
            {
                (_breadcrumbId, TitleTablet) = _breadcrumbService.PushAndGetPath(GetType().Name, title);

                return;
            }

            TitleTablet = _breadcrumbService.UpdateAndGetPath(_breadcrumbId, title);
        }

        private void navigateToDetails()
        {
            // Acts only on tablets, and only when at least one group exists.
            if(!AppDevice.IsTablet() || !DeliveryViewModelGroups.Any())
            {
                return;
            }

            // Opens the details of the first delivery in the first group, then notifies listeners.
            GetViewModelToFocus().NavigateToDetailsCommand.Execute();
            PageNavigatedTablet?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A group of delivery view models for one plot. Key is the plot id shared by its
        /// deliveries, and the plot's number, buyer name and address are copied once as header
        /// data.
        /// </summary>
        public class DeliveryViewModelGroup : RangeObservableCollection<DeliveryViewModel>
        {
            public Guid? Key { get; }

            public string PlotNo { get; }

            public string BuyerName { get; }

            public string Address { get; }

            public DeliveryViewModelGroup(Guid? key, Plot plot)
            {
                Key = key;
                PlotNo = plot.No;
                BuyerName = plot.BuyerName;
                Address = plot.Address;
            }
        }
    }
}
