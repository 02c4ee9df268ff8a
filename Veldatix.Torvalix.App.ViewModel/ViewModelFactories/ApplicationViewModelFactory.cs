/*
 * Creates ApplicationViewModel instances for single Application entities. The essentials, the
 * application repository and the enum dictionary are fixed at construction, while the navigation
 * service, the editability flag and the details callback come from the caller on each request.
 * Every call builds a new view model and keeps no reference to it.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.Model.Services;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ApplicationViewModelFactory : IApplicationViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IApplicationRepository _applicationRepository;
        private readonly IEnumDictionary _enumDictionary;

        public ApplicationViewModelFactory(IViewModelEssentials viewModelEssentials, IApplicationRepository applicationRepository,
            IEnumDictionary enumDictionary)
        {
            _viewModelEssentials = viewModelEssentials;
            _applicationRepository = applicationRepository;
            _enumDictionary = enumDictionary;
        }

        /// <summary>
        /// onDetailsNavigated is handed to the view model unchanged, so the caller decides what
        /// runs after details navigation. A null callback is passed on as null without any check
        /// here.
        /// </summary>
        public ApplicationViewModel GetApplicationViewModel(Application application, INavigationService navigationService, bool isEditable, Action<string> onDetailsNavigated)
        {
            return new ApplicationViewModel(application, _viewModelEssentials, navigationService, _applicationRepository, _enumDictionary, isEditable, onDetailsNavigated);
        }
    }
}
