/*
 * Holds the tabbed details view of one delivery, with tabs for checklist copies, issues and a
 * summary. Initialize needs the delivery's SystemId parameter. It loads the delivery and then its
 * plot, and asks three factories for tab view models that share the navigation service and the
 * delivery id; the checklist and issues tabs also get the project id and the editable flag. On
 * phones the optional Title parameter is pushed as a breadcrumb, and that entry is removed when
 * the user navigates back; on tablets this view model leaves the breadcrumb alone.
 */
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class DeliveryDetailsTabbedPageViewModel : BindableBase, IInitialize, INavigatedAware
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IPlotRepository _plotRepository;
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IChecklistCopiesTabViewModelFactory _checklistCopiesTabViewModelFactory;
        private readonly IIssuesTabViewModelFactory _issuesTabViewModelFactory;
        private readonly IDeliverySummaryTabViewModelFactory _deliverySummaryTabViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;

        private string _title;
        private ChecklistCopiesTabViewModel _checklistCopiesTabViewModel;
        private DeliveryIssuesTabViewModel _deliveryIssuesTabViewModel;
        private DeliverySummaryTabViewModel _deliverySummaryTabViewModel;
        private Delivery _delivery;
        /// <summary>
        /// Set only by setTitle on phones; it stays Guid.Empty when no Title parameter was given or
        /// on tablets.
        /// </summary>
        private Guid _breadcrumbId;

        public DeliveryDetailsTabbedPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPlotRepository plotRepository,
            IDeliveryRepository deliveryRepository, IChecklistCopiesTabViewModelFactory checklistCopiesTabViewModelFactory,
            IIssuesTabViewModelFactory issuesTabViewModelFactory, IDeliverySummaryTabViewModelFactory deliverySummaryTabViewModelFactory,
            IBreadcrumbService breadcrumbService)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _plotRepository = plotRepository;
            _deliveryRepository = deliveryRepository;
            _checklistCopiesTabViewModelFactory = checklistCopiesTabViewModelFactory;
            _issuesTabViewModelFactory = issuesTabViewModelFactory;
            _deliverySummaryTabViewModelFactory = deliverySummaryTabViewModelFactory;
            _breadcrumbService = breadcrumbService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ChecklistCopiesTabViewModel ChecklistCopiesTabViewModel
        {
            get => _checklistCopiesTabViewModel;
            set => SetProperty(ref _checklistCopiesTabViewModel, value);
        }

        public DeliveryIssuesTabViewModel DeliveryIssuesTabViewModel
        {
            get => _deliveryIssuesTabViewModel;
            set => SetProperty(ref _deliveryIssuesTabViewModel, value);
        }

        public DeliverySummaryTabViewModel DeliverySummaryTabViewModel
        {
            get => _deliverySummaryTabViewModel;
            set => SetProperty(ref _deliverySummaryTabViewModel, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The whole setup runs inside the logged method runner's TryCatchMethod.
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId nothing is loaded and all three tab properties stay null.
                if(!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    return;
                }

                // Title is optional and is set before any repository access.
                if(parameters.ContainsKey(NavigationParameterNameBase.Title))
                {
                    setTitle(parameters.GetValue<string>(NavigationParameterNameBase.Title));
                }

                var projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                var deliveryId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                // Editable flag read from the navigation parameters; it goes to the checklist and
                // issues tabs but not to the summary tab.
                var isEditable = parameters.GetIsEditable();

                _delivery = _deliveryRepository.GetById(deliveryId);
                // The plot is reached through the delivery's PlotId; its buyer name and email are
                // handed to the checklist copies tab.
                var plot = _plotRepository.GetById(_delivery.PlotId);

                // Checklist copies are linked to this delivery through LinkedToType.Delivery and
                // the delivery id.
                ChecklistCopiesTabViewModel = _checklistCopiesTabViewModelFactory.GetChecklistCopiesTabViewModel(_navigationService, projectId,
                    LinkedToType.Delivery, deliveryId, plot.BuyerName, plot.BuyerEmail, isEditable);
                DeliveryIssuesTabViewModel = _issuesTabViewModelFactory.GetDeliveryIssuesTabViewModel(_navigationService, projectId, deliveryId, isEditable);
                DeliverySummaryTabViewModel = _deliverySummaryTabViewModelFactory.GetDeliverySummaryTabViewModel(_navigationService, deliveryId);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Tablets return early, matching setTitle, which pushes no breadcrumb on tablets.
            if(AppDevice.IsTablet())
            {
                return;
            }

            // On phones, only a back navigation removes the breadcrumb pushed in setTitle;
            // navigating forward keeps it.
            if(parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _breadcrumbService.Remove(_breadcrumbId);
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters) { }

        /// <summary>
        /// On phones, pushes a breadcrumb named after this type and shows the returned path as
        /// Title; the id is kept so the entry can be removed on back navigation.
        /// </summary>
        private void setTitle(string title)
        {
            if(AppDevice.IsTablet())
            {
                return;
            }

            (_breadcrumbId, Title) = _breadcrumbService.PushAndGetPath(GetType().Name, title);
        }
    }
}
