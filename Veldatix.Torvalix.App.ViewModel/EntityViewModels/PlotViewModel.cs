/*
 * Wraps a plot entity for list display, exposing translated maintenance-and-renovation phase and
 * status texts and the description of its house model, and opens the plot details page. The house
 * model is fetched once at construction. Navigation first runs the caller's callback with the plot
 * number, then adds title and project parameters before handing over to the base navigation.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Base.App.Service.Other;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class PlotViewModel : ComparableEntityViewModelBase<Plot, PlotViewModel>, ISelectable
    {
        private readonly IEnumDictionary _enumDictionary;
        private readonly HouseModel _houseModel;
        private readonly Action<string> _onDetailsNavigated;

        public PlotViewModel(Plot entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IPlotRepository plotRepository, IHouseModelRepository houseModelRepository, IEnumDictionary enumDictionary, bool isMaintenanceAndRenovationEnabled, bool isEditable, Action<string> onDetailsNavigated) : base(entity, viewModelEssentials, navigationService, plotRepository, UiExperience.PlotDetailsPage.ToString(), null, isEditable)
        {
            _enumDictionary = enumDictionary;
            IsMaintenanceAndRenovationEnabled = isMaintenanceAndRenovationEnabled;
            _onDetailsNavigated = onDetailsNavigated;

            // Looked up only once here; when no house model is found and the field stays null,
            // HouseModel below yields an empty string instead of throwing.
            houseModelRepository.TryGetById(entity.HouseModelId, out _houseModel);
        }

        /// <summary>
        /// Both texts translate the raw enum value through the injected dictionary on every read,
        /// so they follow whatever that dictionary returns at that moment.
        /// </summary>
        public string MaintenanceAndRenovationPhase => _enumDictionary.GetTranslation(Entity.MaintenanceAndRenovationPhase);

        public string MaintenanceAndRenovationStatus => _enumDictionary.GetTranslation(Entity.MaintenanceAndRenovationStatus);

        public bool IsMaintenanceAndRenovationEnabled { get; }

        public string HouseModel => _houseModel == null ? string.Empty : _houseModel.Description;

        protected override Task NavigateToDetails()
        {
            _onDetailsNavigated?.Invoke(Entity.No);

            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, Entity.No)
                .Add(NavigationParameterName.Project, Entity.ProjectId);

            if (AppDevice.IsTablet())
                base.NavigateToDetails();

            return base.NavigateToDetails();
        }
    }
}
