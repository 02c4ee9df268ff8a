/*
 * Builds the multi-select plot list for one project. It reads the project id and the already
 * chosen plot numbers from the navigation context, loads that project's plots from the repository,
 * and wraps each plot in a selectable view model that starts checked when its number is among the
 * chosen ones. fabricatePickerItem maps a plot to the shared PickerItem shape that the picker base
 * classes work with.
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
    public class PlotsPickerItemsFactory : MultiselectPickerItemsFactory, IPlotsPickerItemsFactory
    {
        #region Private variables

        /// <summary>
        /// Source of plots, queried once for each GetPickerItemsAsync call.
        /// </summary>
        private readonly IPlotRepository _plotRepository;

        #endregion


        #region Constructors

        public PlotsPickerItemsFactory(IPlotRepository plotRepository)
        {
            _plotRepository = plotRepository;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Gets the picker items within Task asunchronously.
        /// </summary>
        /// <returns>Picker items.</returns>
        public override async Task<IEnumerable<SelectablePickerItemViewModel>> GetPickerItemsAsync(Action onItemSelectChanged, INavigationParameters contextParameters = null)
        {
            var projectId = contextParameters.RequireValue<Guid?>(NavigationParameterName.Project);
            var selectedPlotNos = contextParameters.RequireValue<IEnumerable<string>>(NavigationParameterName.Plots);

            // Only plots whose ProjectId equals the context project are listed. Each wrapper
            // receives onItemSelectChanged so the picker page hears when a check box changes.
            return await _plotRepository
                .FindSet(x => x.ProjectId == projectId)
                .ToPickerItems<Plot, SelectablePickerItemViewModel>(x =>
                {
                    // Selection matches on plot number with string.Equals, which is
                    // case-sensitive: a chosen list of ["P1"] checks plot "P1" but not "p1". A
                    // null chosen list leaves every plot unchecked.
                    return new SelectablePickerItemViewModel(onItemSelectChanged)
                    {
                        IsSelected = selectedPlotNos != null && selectedPlotNos.Any(no => no.Equals(x.No)),
                        PickerItem = fabricatePickerItem(x)
                    };
                })
                .AsTask();
        }

        #endregion

        private PickerItem fabricatePickerItem(Plot e)
        {
            // Description stays empty and the search text is built from the number alone, so
            // filtering in the picker matches plot numbers only.
            var pickerItem = new PickerItem
            {
                SystemId = e.SystemId,
                Idx = e.Idx,
                Code = e.No,
                AdditionalCode = string.Empty,
                Description = string.Empty,
                SearchDescription = this.CreateSearchDescription(e.No)
            };
            return pickerItem;
        }
    }
}
