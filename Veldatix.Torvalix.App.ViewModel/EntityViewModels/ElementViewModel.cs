/*
 * Wraps an element for list display and navigation to its details page, using the element's Code
 * as its label. Before navigating, the Code goes to the optional callback supplied at
 * construction. It also becomes the page title, and the project id is added to the shared
 * parameters that base navigation uses.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Navigation;
using Veldatix.Torvalix.App.Service.Other;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ElementViewModel : ComparableEntityViewModelBase<Element, ElementViewModel>, ISelectable
    {
        private readonly Action<string> _onDetailsNavigated;

        public ElementViewModel(
            Element entity,
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IElementRepository elementRepository,
            bool isEditable,
            Action<string> onDetailsNavigated)
            : base(
                entity,
                viewModelEssentials,
                navigationService,
                elementRepository,
                UiExperience.ElementDetailsPage.ToString(),
                null,
                isEditable)
        {
            _onDetailsNavigated = onDetailsNavigated;
        }

        protected override Task NavigateToDetails()
        {
            // A null callback is skipped; otherwise it receives the same Code used as the title.
            _onDetailsNavigated?.Invoke(Entity.Code);
            // Parameters accumulate on the shared NavigateToDetailsParameters, which base
            // navigation then passes to the element details page.
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, Entity.Code)
                .Add(NavigationParameterName.Project, Entity.ProjectId);

            if (AppDevice.IsTablet())
            {
                base.NavigateToDetails();
            }

            return base.NavigateToDetails();
        }

        #region ISelectable implementation

        /// <summary>
        /// Explicit interface implementation that forwards to the base IsExpanded state.
        /// </summary>
        bool ISelectable.IsExpanded
        {
            get => base.IsExpanded;
            set => base.IsExpanded = value;
        }

        #endregion
    }
}
