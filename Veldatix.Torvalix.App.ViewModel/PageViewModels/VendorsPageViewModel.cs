/*
 * Shows the vendors of one project, derived from that project's purchase orders, each with its
 * count of new applications, and lets the user filter them by text. Initialize loads the project
 * from the Project parameter; the list is then rebuilt by reloadViewModels on navigation to the
 * page, on every SearchFilter change, after RefreshService runs refresh, and on ApplicationPosted
 * or ApplicationCreated events. A rebuild takes one entry per vendor number, applies the search
 * filter, counts each vendor's new applications, inserts each view model at the index the base
 * class computes and finally replaces VendorViewModels in one call. Event handlers are attached
 * only while the page is showing.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Veldatix.Torvalix.App.Service.Localization;
using IEventSubscriber = Veldatix.Torvalix.App.ViewModel.Interfaces.Other.IEventSubscriber;
using ApplicationStatusNAV = Veldatix.Torvalix.Shared.Model.Enums.ApplicationStatusType;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
   public class VendorsPageViewModel : ComparableOverviewViewModelBase<VendorViewModel>, IInitialize, INavigatedAware, IPageAppearanceAware
   {
      private readonly EmbeddedResources _res = EmbeddedResources.Instance;
      private readonly IViewModelEssentials _essentials;
      private readonly INavigationService _navigationService;
      private readonly IProjectRepository _projectRepository;
      private readonly IPurchaseOrderRepository _purchaseOrderRepository;
      private readonly IApplicationRepository _applicationRepository;
      private readonly Lazy<IAppMainReplicator> _mainReplicator;
      private readonly IVendorViewModelFactory _vendorViewModelFactory;
      private readonly IEventSubscriber _eventSubscriber;

      public bool IsUwp { get; }
      public RangeObservableCollection<VendorViewModel> VendorViewModels { get; } = new RangeObservableCollection<VendorViewModel>();
      public IRefreshService RefreshService { get; }

      private string _searchFilter;
      public string SearchFilter
      {
         get => _searchFilter;
         set
         {
            SetProperty(ref _searchFilter, value);
            
            // An empty or null filter restores the default prompt; a non-empty one leaves the
            // placeholder as it was.
            if (string.IsNullOrEmpty(_searchFilter)) SearchPlaceholder = _res.msgSearchVendors;

            // Runs on every set, even when the value is unchanged, because SetProperty's result
            // isn't checked.
            reloadViewModels();
         }
      }

      private string _searchPlaceholder;
      public string SearchPlaceholder
      {
         get => _searchPlaceholder;
         set => SetProperty(ref _searchPlaceholder, value);
      }

      /// <summary>
      /// Loaded once in Initialize; every reload and refresh reads it, so the Project parameter
      /// must have been passed before the list is first built.
      /// </summary>
      private Project _project;

      public VendorsPageViewModel(IViewModelEssentials viewModelEssentials, 
                                  INavigationService navigationService,
                                  IProjectRepository projectRepository,
                                  IPurchaseOrderRepository purchaseOrderRepository,
                                  IApplicationRepository applicationRepository,
                                  Lazy<IAppMainReplicator> mainReplicator, 
                                  IVendorViewModelFactory vendorViewModelFactory, 
                                  IRefreshServiceFactory refreshServiceFactory, 
                                  IEventSubscriber eventSubscriber)
      {
         _essentials = viewModelEssentials;
         _navigationService = navigationService;
         _projectRepository = projectRepository;
         _purchaseOrderRepository = purchaseOrderRepository;
         _applicationRepository = applicationRepository;
         _mainReplicator = mainReplicator;
         _vendorViewModelFactory = vendorViewModelFactory;
         _eventSubscriber = eventSubscriber;

         IsUwp = viewModelEssentials.DeviceService.RuntimePlatform == RuntimePlatform.UWP;

         // The page name is the type name with "ViewModel" removed, e.g. VendorsPageViewModel
         // gives "VendorsPage"; refresh is the callback run on refresh.
         RefreshService = refreshServiceFactory.GetRefreshService(refresh, null, pageName: GetType().Name.Replace("ViewModel", ""));

         SearchPlaceholder = _res.msgSearchVendors;
      }

      public void Initialize(INavigationParameters parameters)
      {
         _essentials.LoggedMethodRunner.TryCatchMethod(() =>
         {
            // Returns early when no project id is given, leaving _project unassigned.
            if (!parameters.ContainsKey(NavigationParameterName.Project)) return;

            var projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
            _project = _projectRepository.GetById(projectId);
         });
      }

      public void OnNavigatedFrom(INavigationParameters parameters)
      {
      }

      public void OnNavigatedTo(INavigationParameters parameters)
      {
         _essentials.LoggedMethodRunner.TryCatchMethod(reloadViewModels);
      }

      public void OnPageAppearing()
      {
         subscribeToEvents();
      }

      public void OnPageDisappearing()
      {
         unsubscribeFromEvents();
      }

      private void reloadViewModels()
      {
         // Vendors come from purchase orders: one entry per VendorNo, with No and Name copied from
         // the purchase order kept for that number, so a vendor without purchase orders in the
         // project never appears.
         var vendors = _purchaseOrderRepository.FindSet(x => x.ProjectId == _project.SystemId).
                                                DistinctBy_(x => x.VendorNo).
                                                Select(x => new Vendor {No = x.VendorNo, Name = x.VendorName});

         vendors = filterVendors(vendors);

         // Built in a plain list first so VendorViewModels is replaced only once, after every item
         // exists.
         var viewModels = new List<VendorViewModel>();
         
         foreach (var vendor in vendors)
         {
            var vendorViewModel = getViewModel(vendor);
            addViewModelAtRightPosition(vendorViewModel, viewModels);
         }

         VendorViewModels.ResetCollection(viewModels);
      }

      private IEnumerable<Vendor> filterVendors(IEnumerable<Vendor> vendors)
      {
         if (string.IsNullOrEmpty(SearchFilter))
            return vendors;

         // Both sides are lowered with ToLower, making the match case-insensitive; e.g. filter
         // "ACME" becomes "acme" and matches the name "Acme Ltd" or a number containing it.
         string filterInLowerCase = SearchFilter.ToLower();
         
         return vendors.Where(x => containsFilter(x.No, filterInLowerCase) || containsFilter(x.Name, filterInLowerCase));
      }

      private VendorViewModel getViewModel(Vendor vendor)
      {
         // One Count query per vendor; only applications of this project with status New and this
         // vendor number are counted.
         var newApplicationsCount = _applicationRepository.Count(x => x.ProjectId == _project.SystemId &&
                                                                      x.Status == ApplicationStatusNAV.New &&
                                                                      x.VendorNo == vendor.No);

         return _vendorViewModelFactory.GetVendorViewModel(vendor, _navigationService, _project.SystemId, newApplicationsCount);
      }

      private void addViewModelAtRightPosition(VendorViewModel viewModel, IList<VendorViewModel> viewModels)
      {
         // The base class's GetInsertIndex chooses the position among items already added, so
         // ordering is decided there, not by the purchase order sequence.
         var insertIndex = GetInsertIndex(viewModel, viewModels); 
         viewModels.Insert(insertIndex, viewModel); 
      }

      private bool containsFilter(string value, string filter)
      {
         // Null or empty values never match; value is lowered here while the filter arrives
         // already lowered.
         return !string.IsNullOrEmpty(value) && value.ToLower().Contains(filter);
      }

      private async Task refresh()
      {
         // Reading Value creates the replicator on the first refresh; the list is rebuilt only
         // after the pull completes.
         await _mainReplicator.Value.PullApplicationsAsync(_project);
         reloadViewModels();
      }

      private void subscribeToEvents()
      {
         // Handlers ignore the event's id and rebuild the whole list. Subscribing on appearance
         // and unsubscribing on disappearance limits updates to while the page is visible.
         _eventSubscriber.SubscribeToEvent<Interface.Messages.ApplicationPosted, Guid?>(id => reloadViewModels());
         _eventSubscriber.SubscribeToEvent<Interface.Messages.ApplicationCreated, Guid?>(id => reloadViewModels());
      }

      private void unsubscribeFromEvents()
      {
         _eventSubscriber.UnsubscribeFromEvent<Interface.Messages.ApplicationPosted, Guid?>();
         _eventSubscriber.UnsubscribeFromEvent<Interface.Messages.ApplicationCreated, Guid?>();
      }
   }
}
