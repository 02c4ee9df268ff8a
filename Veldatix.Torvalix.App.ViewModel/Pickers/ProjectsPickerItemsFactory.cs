/*
 * Builds the multi-select project list. When the navigation context names a project, only that
 * project is loaded; otherwise every project is. Each project becomes a selectable wrapper that
 * starts checked when its number appears in the context's chosen project numbers.
 * fabricatePickerItem maps a project to the shared PickerItem and keeps its description for
 * display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class ProjectsPickerItemsFactory : MultiselectPickerItemsFactory, IProjectsPickerItemsFactory
    {
        #region Private variables

        /// <summary>
        /// Source of projects, queried once per call.
        /// </summary>
        private readonly IProjectRepository _projectRepository;

        #endregion


        #region Constructors

        public ProjectsPickerItemsFactory(IProjectRepository projectRepository)
        {
            _projectRepository = projectRepository;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Gets the picker items within Task asunchronously.
        /// </summary>
        /// <returns>Picker items.</returns>
        public override async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged, INavigationParameters contextParameters = null)
        {
            IEnumerable<Project> projects;
            // The Project key switches between a single-project list and the full list. The
            // presence of the key decides, not its value, so a key holding null still takes the
            // filtered branch.
            if (contextParameters.ContainsKey(NavigationParameterName.Project))
            {
                var projectId = contextParameters.GetValue<Guid?>(NavigationParameterName.Project);
                // Matches on SystemId, the project's own id, rather than on a parent id as the
                // plot picker does.
                projects = _projectRepository.FindSet(x=> x.SystemId == projectId);
            }
            else
            {
                projects = _projectRepository.FindAll();
            }
            var selectedProjectNos = contextParameters.RequireValue<IEnumerable<string>>(NavigationParameterName.Projects);

            return await projects
                .ToPickerItems<Project, SelectablePickerItemViewModel>(x =>
                {
                    // Numbers are compared with case-sensitive string.Equals. A null chosen list
                    // leaves all projects unchecked.
                    return new SelectablePickerItemViewModel(onItemSelectChanged)
                    {
                        IsSelected = selectedProjectNos != null && selectedProjectNos.Any(c => c.Equals(x.No)),
                        PickerItem = fabricatePickerItem(x)
                    };
                })
                .AsTask();
        }

        #endregion

        private PickerItem fabricatePickerItem(Project e)
        {
            // The search text uses the number only, so typing part of a description does not
            // filter the list.
            var pickerItem = new PickerItem
            {
                SystemId = e.SystemId,
                Idx = e.Idx,
                Code = e.No,
                AdditionalCode = string.Empty,
                Description = e.Description,
                SearchDescription = this.CreateSearchDescription(e.No)
            };
            return pickerItem;
        }
    }
}
