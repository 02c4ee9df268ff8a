/*
 * Creates GetOrderLineViewModel instances from a GetOrderLine. The repository, localizer and enum
 * dictionary are injected once and shared across all the view models it creates. Navigation,
 * editability and the after-delete callback are supplied by the caller each time.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class GetOrderLineViewModelFactory : IGetOrderLineViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IGetOrderLineRepository _getOrderLineRepository;
        private readonly ILocalize _localize;
        private readonly IEnumDictionary _enumDictionary;

        public GetOrderLineViewModelFactory(IViewModelEssentials viewModelEssentials, IGetOrderLineRepository getOrderLineRepository, ILocalize localize, IEnumDictionary enumDictionary)
        {
            _viewModelEssentials = viewModelEssentials;
            _getOrderLineRepository = getOrderLineRepository;
            _localize = localize;
            _enumDictionary = enumDictionary;
        }

        /// <summary>
        /// onAfterDeleteAction takes a nullable int and is forwarded as is. What value the view
        /// model passes to it, and when, is decided inside GetOrderLineViewModel.
        /// </summary>
        public GetOrderLineViewModel GetGetOrderLineViewModel(GetOrderLine getOrderLine, INavigationService navigationService, bool isEditable, Action<int?> onAfterDeleteAction)
        {
            return new GetOrderLineViewModel(getOrderLine, _viewModelEssentials, navigationService, _getOrderLineRepository, _localize, _enumDictionary, isEditable, onAfterDeleteAction);
        }
    }
}
