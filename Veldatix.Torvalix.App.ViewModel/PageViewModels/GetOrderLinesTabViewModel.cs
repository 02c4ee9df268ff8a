/*
 * Shows the lines of one order as a list of view models that can be narrowed by a case-insensitive
 * search on the line descriptions. The constructor resolves the order once and loads the list.
 * Changing SearchFilter, and returning to the tab by Back navigation (such as from the creation
 * popup), reload the whole list from the repository. Each line view model receives onAfterDelete;
 * it maps the reported idx through _getOrderLines, the current filtered entity list, and removes
 * both the entity and its view model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using EmbeddedResources = Veldatix.Torvalix.App.Service.Localization.EmbeddedResources;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class GetOrderLinesTabViewModel : ComparableOverviewViewModelBase<GetOrderLineViewModel>, INavigatedAware
    {
        private readonly INavigationService _navigationService;

        private readonly IGetOrderLineRepository _getOrderLineRepository;

        private readonly IGetOrderLineViewModelFactory _getOrderLineViewModelFactory;

        /// <summary>
        /// Every assignment stores a List (the initial value, getGetOrderLines and
        /// filterGetOrderLines all produce one), and onAfterDelete's IList cast depends on that.
        /// </summary>
        private System.Collections.Generic.IEnumerable<GetOrderLine> _getOrderLines = new System.Collections.Generic.List<GetOrderLine>();
        public RangeObservableCollection<GetOrderLineViewModel> GetOrderLineViewModels { get; } = new RangeObservableCollection<GetOrderLineViewModel>();

        private readonly GetOrder _getOrder;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public GetOrderLinesTabViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, 
            IGetOrderRepository getOrderRepository, IGetOrderLineRepository getOrderLineRepository,
            IGetOrderLineViewModelFactory getOrderLineViewModelFactory,
            Guid? getOrderId, 
            bool isEditable)
        {
            _navigationService = navigationService;
            _getOrderLineRepository = getOrderLineRepository;
            _getOrderLineViewModelFactory = getOrderLineViewModelFactory;

            IsEditable = isEditable;

            AddCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToGetOrderLineCreationPage);
            // Worked out once at construction from the device's runtime platform.
            IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == Prism.AppModel.RuntimePlatform.UWP;

            // If the order is not found, _getOrder stays null. The list then loads empty and
            // AddCommand does nothing.
            if (!getOrderRepository.TryGetById(getOrderId, out _getOrder)) _getOrder = null;

            SearchPlaceholder = _res.msgSearchGetOrderLines;

            // The first load happens in the constructor, so the tab is filled before any
            // navigation event.
            reloadViewModels();
        }

        public Prism.Commands.DelegateCommand AddCommand { get; }

        public bool IsUwp { get; }

        private string _searchFilter;
        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // Every set reloads, even when the value is unchanged, because SetProperty's
                // result is ignored.
                SetProperty(ref _searchFilter, value);
                // Clearing the filter puts back the default placeholder text; a non-empty filter
                // leaves the placeholder as it is.
                if (string.IsNullOrEmpty(_searchFilter))
                    SearchPlaceholder = _res.msgSearchGetOrderLines;

                reloadViewModels();
            }
        }

        private string _searchPlaceholder;
        public string SearchPlaceholder
        {
            get => _searchPlaceholder;
            set => SetProperty(ref _searchPlaceholder, value);
        }


        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Reloads only on Back navigation, which picks up a line the creation popup has just
            // inserted.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                reloadViewModels();
        }

        #region BuilderMethods

        /// <summary>
        /// Load all the associated GetOrderLines and generate ViewModels for them
        /// </summary>
        private void reloadViewModels()
        {
            // Each reload runs a fresh repository query and the filter, then builds new view
            // models through the factory. ResetCollection swaps the collection's whole contents
            // for them.
            _getOrderLines = getGetOrderLines();
            _getOrderLines = filterGetOrderLines(_getOrderLines);

            var getOrderLineViewModels = _getOrderLines.Select(getViewModel).ToList();
            GetOrderLineViewModels.ResetCollection(getOrderLineViewModels);
        }




        /// <summary>
        /// Load all the associated GetOrderLines
        /// </summary>
        private System.Collections.Generic.IEnumerable<GetOrderLine> getGetOrderLines()
        {
            // With no order, an empty List keeps the later code uniform.
            if (_getOrder == null) return new System.Collections.Generic.List<GetOrderLine>();
            // ToList runs the query right away and keeps the result as a List.
            return _getOrderLineRepository.FindSet(x => x.GetOrderId == _getOrder.SystemId).ToList();
        }


        /// <summary>
        /// Filter the given GetOrderLine list by the Search String
        /// </summary>
        private System.Collections.Generic.IEnumerable<GetOrderLine> filterGetOrderLines(
            System.Collections.Generic.IEnumerable<GetOrderLine> getOrderLines)
        {
            if (string.IsNullOrEmpty(SearchFilter))
                return getOrderLines;

            // Both sides are lowercased, so the filter "Pipe" matches the description "steel pipe
            // 20mm". Lines with a null or empty description never match a non-empty filter.
            var filterInLowerCase = SearchFilter.ToLower();
            return getOrderLines.Where(x =>
                this.containsFilter(x.Description, filterInLowerCase)
            ).ToList();
        }


        /// <summary>
        /// Create a ViewModel for a GetOrderLine
        /// </summary>
        private GetOrderLineViewModel getViewModel(GetOrderLine getOrderLine)
        {
            // Passes IsEditable and onAfterDelete, so each line view model can report its idx
            // after it is deleted.
            return _getOrderLineViewModelFactory.GetGetOrderLineViewModel(
                getOrderLine, 
                _navigationService, IsEditable, onAfterDelete);
        }

        /// <summary>
        /// Remove a GetOrderLine's ViewModels from the ObservableCollection
        /// </summary>
        private void removeViewModel(Guid? id)
        {
            // Matches on the entity's SystemId, the same key onAfterDelete looks up from the idx.
            var viewModel = GetOrderLineViewModels.FirstOrDefault(x => x.Entity.SystemId == id);
            if (viewModel != null) GetOrderLineViewModels.Remove(viewModel);
        }

        /// <summary>
        /// Triggers actions after deleting a GetOrderLine, like removing the ViewModel and GetOrderLine from their collections
        /// </summary>
        private void onAfterDelete(int? idx)
        {
            // An idx that is not in the current filtered list is ignored.
            var getOrderLine = _getOrderLines.FirstOrDefault(x => x.Idx == idx);
            if (getOrderLine == null) return;

            // The view model and the entity are removed together, so the visible list and
            // _getOrderLines stay aligned until the next reload.
            removeViewModel(getOrderLine.SystemId);
            ((System.Collections.IList)_getOrderLines).Remove(getOrderLine);
        }

        /// <summary>
        /// Value must not be empty and must contain the filter
        /// </summary>
        private bool containsFilter(string value, string filter)
            => string.IsNullOrEmpty(value) == false && value.ToLower().Contains(filter);

        #endregion

        #region NavigationMethods
        private async Task navigateToGetOrderLineCreationPage()
        {
            // Without a resolved order there is nothing to attach a new line to.
            if (_getOrder == null) return;

            // The popup's Initialize reads SystemId and looks up the project from the order
            // itself. Project is sent along as well.
            var navigationParameters = new NavigationParameters()
                .Add(NavigationParameterNameBase.SystemId, _getOrder.SystemId)
                .Add(NavigationParameterName.Project, _getOrder.ProjectId);

            await _navigationService.NavigateAsync(UiExperience.GetOrderLineCreationPopupPage, navigationParameters);
        }
        #endregion

    }
}
