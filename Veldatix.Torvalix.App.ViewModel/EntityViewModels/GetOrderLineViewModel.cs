/*
 * Wraps an order line so a form can edit its cost type through a picker index, edit its price as
 * localized text, and open pickers for cost object and unit of measure. Deletion is enabled only
 * while IsDeleteAllowed is set from outside.
 */
using System;
using System.Globalization;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class GetOrderLineViewModel : ComparableEntityViewModelBase<GetOrderLine, GetOrderLineViewModel>
    {
        private readonly ILocalize _localize;

        private readonly EnumDictionaryEntry<CostTypeType> _costTypeTypes;

        private bool _isDeleteAllowed;

        public GetOrderLineViewModel(GetOrderLine entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            Interface.Repositories.IGetOrderLineRepository getOrderLineRepository, ILocalize localize, IEnumDictionary enumDictionary,
            bool isEditable, Action<int?> onAfterDeleteAction)
            : base(entity, viewModelEssentials, navigationService, getOrderLineRepository, onAfterDeleteAction, isEditable)
        {
            _localize = localize;
            _costTypeTypes = enumDictionary.GetEntry<CostTypeType>();
            PickCostObjectCommand = new DelegateCommand(pickCostObject);
            PickUnitOfMeasureCommand = new DelegateCommand(pickUnitOfMeasure);
        }

        public DelegateCommand PickCostObjectCommand { get; }
        public DelegateCommand PickUnitOfMeasureCommand { get; }

        /// <summary>
        /// Maps the entity's CostType to its position in the enum dictionary entry, whose
        /// Translations array fills the picker. Negative indexes are ignored, so a cleared picker
        /// leaves the cost type unchanged.
        /// </summary>
        public int CostTypeIndex
        {
            get { return _costTypeTypes.IndexOf(Entity.CostType); }
            set
            {
                if (value < 0)
                    return;

                Entity.CostType = _costTypeTypes[value];
                RaisePropertyChanged(nameof(CostTypeIndex));
            }
        }

        public string[] CostTypeList => _costTypeTypes.Translations;

        public string CostTypeDescription => _costTypeTypes.Translations[CostTypeIndex];

        /// <summary>
        /// Displays the price through ToCurrency. Parsing uses NumberStyles.Any with the region
        /// culture. Text that fails to parse leaves the stored price as it was.
        /// </summary>
        public string PriceInCurrency
        {
            get { return Entity.Price.ToCurrency(); }
            set
            {
                var success = decimal.TryParse(value, NumberStyles.Any,
                    _localize.RegionCultureInfo, out var decimalResult);

                if (success)
                    Entity.Price = decimalResult;
            }
        }

        public bool IsDeleteAllowed
        {
            get => _isDeleteAllowed;
            set => SetProperty(ref _isDeleteAllowed, value);
        }

        /// <summary>
        /// Ties the base class's delete command to the externally set IsDeleteAllowed flag.
        /// </summary>
        protected override bool CanExecuteDelete()
        {
            return IsDeleteAllowed;
        }

        /// <summary>
        /// Sends the current cost type to the cost object picker popup.
        /// </summary>
        private void pickCostObject()
        {
            NavigationService.NavigateAsync(
                UiExperience.CostObjectPickerPopup.ToString(),
                new NavigationParameters().Add(NavigationParameterName.CostType, Entity.CostType));
        }

        private void pickUnitOfMeasure()
        {
            NavigationService.NavigateAsync(UiExperience.UnitOfMeasurePickerPopup.ToString());
        }
    }
}
