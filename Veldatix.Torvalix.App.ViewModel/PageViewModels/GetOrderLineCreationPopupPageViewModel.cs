/*
 * Builds one new order line for a given order in a popup, fills in the cost object and unit of
 * measure chosen on picker pages, and then validates and stores the line. Initialize reads the
 * order id from the navigation parameters and creates the line's view model. OnNavigatedTo copies
 * each picked item onto that same entity when the page is returned to with pick results.
 * CreateCommand validates the entity, inserts it when there are no errors and any warnings are
 * accepted, and then goes back. Both of those read GetOrderLineViewModel.Entity, so they depend on
 * Initialize having found an order id.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using EmbeddedResources = Veldatix.Torvalix.App.Service.Localization.EmbeddedResources;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class GetOrderLineCreationPopupPageViewModel : PopupBasePageViewModel, IInitialize, INavigatedAware
    {
        private readonly INavigationService _navigationService;

        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IGetOrderLineRepository _getOrderLineRepository;
        private readonly ICostObjectRepository _costObjectRepository;
        private readonly IUnitOfMeasureRepository _unitOfMeasureRepository;

        private readonly IGetOrderLineViewModelFactory _getOrderLineViewModelFactory;

        private readonly IGetOrderLineValidator _getOrderLineValidator;

        public GetOrderLineCreationPopupPageViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, 
            IGetOrderRepository getOrderRepository, IGetOrderLineRepository getOrderLineRepository, ICostObjectRepository costObjectRepository, IUnitOfMeasureRepository unitOfMeasureRepository,
            IGetOrderLineViewModelFactory getOrderLineViewModelFactory,
            IGetOrderLineValidator getOrderLineValidator) : base(viewModelEssentials, navigationService)
        {
            _navigationService = navigationService;

            _getOrderRepository = getOrderRepository;
            _getOrderLineRepository = getOrderLineRepository;
            _costObjectRepository = costObjectRepository;
            _unitOfMeasureRepository = unitOfMeasureRepository;

            _getOrderLineViewModelFactory = getOrderLineViewModelFactory;

            _getOrderLineValidator = getOrderLineValidator;

            
            // The command wraps createGetOrderLineAsync and awaits it, so the validation dialogs
            // finish before the command completes.
            CreateCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(createGetOrderLineAsync);
        }


        /// <summary>
        /// Stays null when Initialize receives no SystemId parameter.
        /// </summary>
        private GetOrderLineViewModel _getOrderLineViewModel;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;


        public override string Title => _res.NewGetOrderLine;

        public GetOrderLineViewModel GetOrderLineViewModel { get => _getOrderLineViewModel; private set => SetProperty(ref _getOrderLineViewModel, value); }

        public Prism.Commands.DelegateCommand CreateCommand { get; }


        private string _costObjectDescription;

        /// <summary>
        /// Holds the name of the last picked cost object, kept apart from the entity's Description,
        /// which the user can still change.
        /// </summary>
        public string CostObjectDescription { get => _costObjectDescription; private set => SetProperty(ref _costObjectDescription, value); }


        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without an order id, no line is built and the page keeps no entity.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId)) return;

                // The parent order supplies both the project and the order key of the new line.
                var getOrder = _getOrderRepository.GetById(parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId));

                // Each popup gets a fresh Guid, cost type Charge and IsLocal true. True and null
                // go where the tab passes its IsEditable flag and its delete callback, so this
                // line is editable and has no delete handler.
                GetOrderLineViewModel = _getOrderLineViewModelFactory.GetGetOrderLineViewModel(
                    new GetOrderLine
                    {
                        SystemId = Guid.NewGuid(), 
                        ProjectId = getOrder.ProjectId,
                        GetOrderId = getOrder.SystemId,
                        CostType = CostTypeType.Charge,
                        IsLocal = true
                    },
                    _navigationService,
                    true, null);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Picker pages return an int index keyed by the ItemPickedMessage name. The values
                // are applied only when the parameter is present and the repository finds a
                // matching record.
                if (parameters.TryGetValue(ItemPickedMessage.CostObject.ToString(), out int? costObjectIdx) &&
                    _costObjectRepository.TryGetByIdx(costObjectIdx, out var costObject))
                {
                    // The code goes into CostObject and the name into Description, which
                    // overwrites any description typed before the pick.
                    GetOrderLineViewModel.Entity.CostObject = costObject.Code;
                    GetOrderLineViewModel.Entity.Description = costObject.Name;
                    CostObjectDescription = costObject.Name;
                }

                // Checked separately from the cost object, so one return can apply both picks,
                // either one, or neither.
                if (parameters.TryGetValue(ItemPickedMessage.UnitOfMeasure.ToString(), out int? unitOfMeasureIdx) &&
                    _unitOfMeasureRepository.TryGetByIdx(unitOfMeasureIdx, out var unitOfMeasure))
                {
                    // Only the code is stored; no name is mirrored for the unit of measure.
                    GetOrderLineViewModel.Entity.UnitOfMeasure = unitOfMeasure.Code;
                }
            });
        }

        


        /// <summary>
        /// Creation of GetOrderLine and navigation back
        /// </summary>
        private async Task createGetOrderLineAsync()
        {
            // Execute fills the validator's results. IsCheckOk then asks about one severity at a
            // time, and GetGroupedMessage reports the collected messages.
            _getOrderLineValidator.Execute(GetOrderLineViewModel.Entity);

            // Errors end the command after an OK-only alert, and nothing is inserted.
            if (!_getOrderLineValidator.IsCheckOk(ValidationResultType.Error))
            {
                var messageStringError = _getOrderLineValidator.GetGroupedMessage();
                await Essentials.PageDialogService.DisplayAlertAsync(_res.ErrorsFound, messageStringError, _res.OK);
                return;
            }

            // Warnings show Continue and Cancel buttons. Choosing Cancel returns without
            // inserting; choosing Continue falls through to the insert.
            if (!_getOrderLineValidator.IsCheckOk(ValidationResultType.Warning))
            {
                var messageStringWarning = _getOrderLineValidator.GetGroupedMessage();
                if (!await Essentials.PageDialogService.DisplayAlertAsync(_res.Warning, messageStringWarning, _res.Continue, _res.Cancel)) return;
            }

            // The line is saved with a concurrency-check override. Going back lets the lines tab
            // reload on Back navigation and show it.
            _getOrderLineRepository.Insert(GetOrderLineViewModel.Entity, InsertOptions.WithConcurrencyCheckOverride);
            NavigateBackCommand.Execute();
        }

    }
}
