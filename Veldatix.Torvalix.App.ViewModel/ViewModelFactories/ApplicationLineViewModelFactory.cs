/*
 * Builds ApplicationLineViewModel instances by pairing one ApplicationLine with the essentials,
 * repository and localizer that the factory receives once in its constructor, plus the navigation
 * service and flags given on each call. Each call returns a new view model. Nothing is cached, and
 * the results share only those injected collaborators.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ApplicationLineViewModelFactory : IApplicationLineViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IApplicationLineRepository _applicationLineRepository;
        private readonly ILocalize _localize;

        public ApplicationLineViewModelFactory(IViewModelEssentials viewModelEssentials, IApplicationLineRepository applicationLineRepository,
            ILocalize localize)
        {
            _viewModelEssentials = viewModelEssentials;
            _applicationLineRepository = applicationLineRepository;
            _localize = localize;
        }

        /// <summary>
        /// amountsOnly and isEditable pass straight through to the view model. The factory applies
        /// no rule of its own to them, so their meaning lives entirely in ApplicationLineViewModel.
        /// </summary>
        public ApplicationLineViewModel GetApplicationLineViewModel(ApplicationLine applicationLine, INavigationService navigationService, bool amountsOnly, bool isEditable)
        {
            return new ApplicationLineViewModel(applicationLine, _viewModelEssentials, navigationService, _applicationLineRepository, _localize, amountsOnly, isEditable);
        }
    }
}
