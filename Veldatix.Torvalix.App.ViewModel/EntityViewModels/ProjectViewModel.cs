/*
 * Wraps a project entity for list display with a fallback description and a one-line location, and
 * opens the project landing page after running a callback supplied by the caller.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;
using Veldatix.Base.App.Service.Localization;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ProjectViewModel : ComparableEntityViewModelBase<Project, ProjectViewModel>, ISelectable
    {
        readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly Action _onDetailsNavigated;

        public ProjectViewModel(Project entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IProjectRepository projectRepository, bool isEditable, Action onDetailsNavigated) : base(entity, viewModelEssentials, navigationService, projectRepository, UiExperience.ProjectLandingPage.ToString(), null, isEditable)
        {
            _onDetailsNavigated = onDetailsNavigated;
        }

        /// <summary>
        /// Only a null description is replaced by the localized fallback text; an empty string is
        /// shown as it is.
        /// </summary>
        public string Description => Entity.Description ?? _res.NoDescription;

        /// <summary>
        /// Null parts concatenate as empty, so a null address with city Springfield gives ",
        /// Springfield".
        /// </summary>
        public string ShortLocationInfo => Entity.Address + ", " + Entity.City;

        protected override Task NavigateToDetails()
        {
            _onDetailsNavigated?.Invoke();

            return base.NavigateToDetails();
        }
    }
}
