/*
 * Builds ElementViewModel instances for single Element entities, using the injected essentials and
 * element repository. Navigation, editability and the details callback come from the caller, and
 * each call creates a new view model.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ElementViewModelFactory : IElementViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IElementRepository _elementRepository;

        public ElementViewModelFactory(IViewModelEssentials viewModelEssentials, IElementRepository elementRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _elementRepository = elementRepository;
        }

        /// <summary>
        /// The element and the callback are forwarded without null checks. Any handling of missing
        /// values happens in ElementViewModel.
        /// </summary>
        public ElementViewModel GetElementViewModel(Element element, INavigationService navigationService, bool isEditable, Action<string> onDetailsNavigated)
        {
            return new ElementViewModel(element, _viewModelEssentials, navigationService, _elementRepository, isEditable, onDetailsNavigated);
        }
    }
}
