/*
 * Builds a text summary of the active plot filter, which is returned as a (bool, string) pair.
 * Phases and statuses stored in the user settings are translated and lowercased. House model and
 * block number ids stored on the project are resolved through the repositories to their lowercased
 * description or block number. Each term is added to the inherited Filter value in a fixed order:
 * phases, statuses, house models, then block numbers. The work starts with Reset and ends with
 * GetFilterText, so all the state involved lives in the base class between those two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class PlotFilterService : FilterServiceBase, IPlotFilterService
    {

        private readonly IHouseModelRepository _houseModelRepository;
        private readonly IPlotRepository _plotRepository;
  
        private readonly IEnumDictionary _enumDictionary;

        /// <summary>
        /// All three dependencies are stored as given; the repositories are used only to turn
        /// stored ids back into display text.
        /// </summary>
        public PlotFilterService(
            IHouseModelRepository houseModelRepository,
            IPlotRepository plotRepository,
            IEnumDictionary enumDictionary
        )
        {
            _houseModelRepository = houseModelRepository;
            _plotRepository = plotRepository;
            _enumDictionary = enumDictionary;
        }

        public (bool, string) GetFilterTextFromUserSetting(UserSettings userSettings, Project project)
        {
            // Clears the inherited filter state first, so terms from an earlier call on the same
            // instance do not leak into this result.
            Reset();

            // A null settings object returns NoFilter before anything is appended, so the
            // project's house model and block filters are not read either.
            if (userSettings == null)
                return NoFilter;

            List<MaintenanceAndRenovationPhaseType> maintenanceAndRenovationPhases = userSettings.GetPlotFilterMaintenanceAndRenovationPhases();
            // An empty or null list adds nothing; otherwise each phase adds one lowercased
            // translated term, in list order.
            if (!maintenanceAndRenovationPhases.IsNullOrEmpty())
                foreach (MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase in maintenanceAndRenovationPhases)
                    Filter = Filter.Append(_enumDictionary.GetTranslation(maintenanceAndRenovationPhase).ToLower());

            List<MaintenanceAndRenovationStatusType> maintenanceAndRenovationStatuses = userSettings.GetPlotFilterMaintenanceAndRenovationStatuses();
            if (!maintenanceAndRenovationStatuses.IsNullOrEmpty())
                foreach (MaintenanceAndRenovationStatusType maintenanceAndRenovationStatus in maintenanceAndRenovationStatuses)
                    Filter = Filter.Append(_enumDictionary.GetTranslation(maintenanceAndRenovationStatus).ToLower());

            // House model and block ids come from the project rather than from userSettings, so
            // these two parts reflect the project's own saved filter.
            List<Guid?> houseModelIds = project.GetPlotFilterHouseModels();
            if (!houseModelIds.IsNullOrEmpty())
                foreach (Guid? houseModelId in houseModelIds)
                    if (_houseModelRepository.TryGetById(houseModelId, out HouseModel houseModel))
                        Filter = Filter.Append(houseModel.Description.ToLower());

            List<Guid?> blockNoIds = project.GetPlotFilterBlockNos();
            if (!blockNoIds.IsNullOrEmpty())
                foreach (Guid? blockNoId in blockNoIds)
                    if (_plotRepository.TryGetById(blockNoId, out Plot plot))
                        Filter = Filter.Append(plot.BlockNo.ToLower());

            return GetFilterText();
        }

    }

}
