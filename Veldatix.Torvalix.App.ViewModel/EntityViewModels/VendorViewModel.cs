/*
 * Shows a vendor in a list, with its number of open applications, and opens its applications page
 * when selected. Navigation adds the vendor number, the project and a title to the base class's
 * details parameters. A tablet publishes a TabletGoForwardRequested event instead of navigating
 * itself, and sorting orders vendors by name.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class VendorViewModel : ComparableEntityViewModelBase<Vendor, VendorViewModel>, ISelectable
    {
        private readonly Guid? _projectId;
        private readonly int _noOfOpenApplications;
        
        public VendorViewModel(Vendor entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IVendorRepository vendorRepository, Guid? projectId, int noOfOpenApplications)
            : base(entity, viewModelEssentials, navigationService, vendorRepository, UiExperience.ApplicationsPage.ToString())
        {
            _projectId = projectId;
            _noOfOpenApplications = noOfOpenApplications;
        }
        
        /// <summary>
        /// Fixed when the view model is created; it does not change when applications change later.
        /// </summary>
        public int NoOfOpenApplications => _noOfOpenApplications;
        public bool NoOfOpenApplicationsVisible => _noOfOpenApplications > 0;
        
        /// <summary>
        /// On a tablet this returns an already finished task after publishing, and the base
        /// navigation is skipped.
        /// </summary>
        protected override Task NavigateToDetails()
        {
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, Entity.No)
                .Add(NavigationParameterName.Project, _projectId)
                .Add(NavigationParameterName.Vendor, Entity.No);

            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo { UiExperience = UiExperience.ApplicationsPage.ToString(), Parameters = NavigateToDetailsParameters };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
                
                return Task.FromResult(true);
            }

            return base.NavigateToDetails();
        }

        /// <summary>
        /// Compares names ordinally, so case and culture rules are ignored, and a missing name
        /// sorts as an empty string.
        /// </summary>
        protected override bool ABeforeB(VendorViewModel a, VendorViewModel b) => string.Compare(a.Entity.Name ?? "", b.Entity.Name ?? "", StringComparison.Ordinal) < 0;

        /// <summary>
        /// Implemented explicitly so that ISelectable reads and writes the base class's IsExpanded
        /// state.
        /// </summary>
        bool ISelectable.IsExpanded { get => base.IsExpanded; set => base.IsExpanded = value; }
    }
}
