/*
 * Wraps a ChecklistCopy in a ChecklistCopyViewModel and supplies the checklist copy, link,
 * project, plot and element repositories, together with the enum dictionary. All of these are
 * injected once and shared by every view model the factory creates. Per call, the caller adds
 * navigation, editability and a callback that receives a nullable DateTime. Each call returns a
 * new instance.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class ChecklistCopyViewModelFactory : IChecklistCopyViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        /// <summary>
        /// The project, plot and element repositories are never read by the factory itself. They
        /// exist only to be passed on to each ChecklistCopyViewModel.
        /// </summary>
        private readonly IProjectRepository _projectRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IElementRepository _elementRepository;
        private readonly IEnumDictionary _enumDictionary;

        public ChecklistCopyViewModelFactory(IViewModelEssentials viewModelEssentials, IChecklistCopyRepository checklistCopyRepository,
            IChecklistCopyLinkRepository checklistCopyLinkRepository,
            IProjectRepository projectRepository, IPlotRepository plotRepository, IElementRepository elementRepository, IEnumDictionary enumDictionary)
        {
            _viewModelEssentials = viewModelEssentials;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _projectRepository = projectRepository;
            _plotRepository = plotRepository;
            _elementRepository = elementRepository;
            _enumDictionary = enumDictionary;
        }

        /// <summary>
        /// onTabletDetailsNavigated is forwarded as is. The factory does not call it or check it
        /// for null, so invoking it is left entirely to the view model.
        /// </summary>
        public ChecklistCopyViewModel GetChecklistCopyViewModel(ChecklistCopy checklistCopy, INavigationService navigationService,
            bool isEditable, Action<DateTime?> onTabletDetailsNavigated)
        {
            return new ChecklistCopyViewModel(checklistCopy, _viewModelEssentials, navigationService, _checklistCopyRepository, _checklistCopyLinkRepository,
                _projectRepository, _plotRepository, _elementRepository, _enumDictionary, isEditable, onTabletDetailsNavigated);
        }
    }
}
