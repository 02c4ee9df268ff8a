/*
 * Builds the feature tiles shown for a project. Each tile has a localized caption, an embedded
 * image, the shared navigation command and a page name as the command parameter.
 * GetAvailableProjectFeatures gathers the setup record, the feature-toggle checks and whether the
 * project has any elements, plots or deliveries. It then passes the resulting flags to one private
 * add method per tile. Every tile is added even when it is disabled, so callers get nine entries
 * and IsEnabled says which ones can be used. The list is sorted by OrderOnScreen before it is
 * returned, so the screen order comes from those numbers, not from the order of the add calls.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;

using Xamarin.Forms;
using Veldatix.Torvalix.App.Interface.Repositories;
using Prism.Commands;
using System.Reflection;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    /// <summary>
    /// Holds only the repositories and the feature controller needed to decide which tiles are
    /// enabled. The tiles are rebuilt on every call and nothing is cached between calls.
    /// </summary>
    public class ProjectFeatureFactory : IProjectFeatureFactory
    {
        private readonly IElementRepository _elementRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly ISetupRepository _setupRepository;
        private readonly IAppFeatureController _appFeatureController;
        /// <summary>
        /// Captured once from the EmbeddedResources singleton, and every caption in this class is
        /// read from it at the moment the tiles are built.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ProjectFeatureFactory(
            IElementRepository elementRepository,
            IPlotRepository plotRepository,
            IDeliveryRepository deliveryRepository,
            ISetupRepository setupRepository,
            IAppFeatureController appFeatureController)
        {
            _elementRepository = elementRepository;
            _plotRepository = plotRepository;
            _deliveryRepository = deliveryRepository;
            _setupRepository = setupRepository;
            _appFeatureController = appFeatureController;
        }

        /// <summary>
        /// navigateCommand is shared by all tiles, and each tile passes its own page name (a
        /// UiExperience value as text), so the command decides where to go. project must not be
        /// null, because its SystemId is read for every existence check.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ProjectFeatureViewModel> GetAvailableProjectFeatures(DelegateCommand<string> navigateCommand, Project project)
        {
            var features = new System.Collections.Generic.List<ProjectFeatureViewModel>();
            // The tile images are embedded resources of the assembly named here, so
            // ImageSource.FromResource needs this Assembly to find them. The assembly is loaded on
            // every call.
            var assembly = Assembly.Load(new AssemblyName("Veldatix.Torvalix.App"));
            var setup = _setupRepository.Get();
            // The Elements and Plots tiles are enabled only when the project already has at least
            // one matching row, so an empty project shows them disabled.
            var existsAnyElements = _elementRepository.Exists(x => x.ProjectId == project.SystemId);
            var existsAnyPlots = _plotRepository.Exists(x => x.ProjectId == project.SystemId);
            // Deliveries needs all five conditions: the setup flag, the deliveries, checklists and
            // issues toggles, and at least one delivery for this project. Because &&
            // short-circuits, the delivery query runs only when the other four conditions hold.
            var isDeliveriesEnabled = setup.Deliveries && _appFeatureController.IsDeliveriesAvailable() && _appFeatureController.IsChecklistsAvailable() && _appFeatureController.IsIssuesAvailable() &&  _deliveryRepository.Exists(x => x.ProjectId == project.SystemId);
            // One flag drives both the Applications tile and the Get Orders tile, so the two are
            // always enabled or disabled together.
            var isApplicationaEnabled = setup.Applications && _appFeatureController.IsApplicationsAvailable();

            // Each add method appends exactly one tile. The call order does not affect what the
            // user sees, because of the sort below.
            addDetailsFeature(features, navigateCommand, assembly);
            addDocumentsFeature(features, navigateCommand, assembly);
            addChecklistsFeature(features, navigateCommand, assembly);
            addIssuesFeature(features, navigateCommand, assembly);
            addPlotsFeature(features, navigateCommand, assembly, existsAnyPlots);
            addElementsFeature(features, navigateCommand, assembly, existsAnyElements);
            addDeliveriesFeature(features, navigateCommand, assembly, isDeliveriesEnabled);
            addApplicationsFeature(features, navigateCommand, assembly, isApplicationaEnabled);
            addGetOrdersFeature(features, navigateCommand, assembly, isApplicationaEnabled);
            
            
            // List.Sort is not stable, but the OrderOnScreen values 10 to 90 are all distinct, so
            // the result is fully determined. A new tile needs its own value; for example, 55
            // places it between Plots (50) and Elements (60).
            features.Sort((x, y) =>
            {
                return x.OrderOnScreen.CompareTo(y.OrderOnScreen);
            });

            return features;
        }

        private void addDetailsFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly)
        {
            // Details and Documents are always enabled. Their captions are read through the base
            // library's EmbeddedResources type, while the other tiles read theirs from _res
            // directly.
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 10,
                Caption = ((Veldatix.Base.App.Service.Localization.EmbeddedResources)_res).Details,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Details.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.ProjectDetailsPage.ToString(),
                IsEnabled = true
            });
        }

        private void addDocumentsFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly)
        {
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 20,
                Caption = ((Veldatix.Base.App.Service.Localization.EmbeddedResources)_res).Documents,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Documents.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.ProjectDocumentsPage.ToString(),
                IsEnabled = true
            });
        }

        private void addChecklistsFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly)
        {
            // Enabled by the checklists toggle alone, unlike Deliveries, which also needs the
            // issues and deliveries toggles.
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 30,
                Caption = _res.Checklists,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Checklists.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.ChecklistCopiesPage.ToString(),
                IsEnabled = _appFeatureController.IsChecklistsAvailable(),
            });
        }

        private void addIssuesFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly)
        {
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 40,
                Caption = _res.Issues,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Issues.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.IssuesPage.ToString(),
                IsEnabled = _appFeatureController.IsIssuesAvailable(),
            });
        }

        private void addPlotsFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly, bool isEnabled)
        {
            // HasTabletVersion is set on Plots, Elements, Deliveries and Get Orders, and left
            // unset on the other five tiles.
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 50,
                Caption = _res.Plots,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Plots.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.PlotsPage.ToString(),
                IsEnabled = isEnabled,
                HasTabletVersion = true
            });
        }

        private void addElementsFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly, bool isEnabled)
        {
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 60,
                Caption = _res.Elements,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Elements.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.ElementsPage.ToString(),
                IsEnabled = isEnabled,
                HasTabletVersion = true
            });
        }

        private void addDeliveriesFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly, bool isEnabled)
        {
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 70,
                Caption = _res.Deliveries,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Deliveries.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.DeliveriesPage.ToString(),
                IsEnabled = isEnabled,
                HasTabletVersion = true
            });
        }

        private void addApplicationsFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly, bool isEnabled)
        {
            // The caption says Applications, but the command parameter names the vendors page.
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 80,
                Caption = _res.Applications,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.Applications.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.VendorsPage.ToString(),
                IsEnabled = isEnabled
            });
        }

        private void addGetOrdersFeature(System.Collections.Generic.List<ProjectFeatureViewModel> features, DelegateCommand<string> navigateCommand, Assembly assembly, bool isEnabled)
        {
            // Uses the same applications flag as the Applications tile, computed in
            // GetAvailableProjectFeatures.
            features.Add(new ProjectFeatureViewModel
            {
                OrderOnScreen = 90,
                Caption = _res.GetOrders,
                ImageSource = ImageSource.FromResource("Veldatix.Torvalix.App.Images.GetOrders.png", assembly),
                Command = navigateCommand,
                CommandParameter = UiExperience.GetOrdersPage.ToString(),
                IsEnabled = isEnabled,
                HasTabletVersion = true
            });
        }
       
    }
}
