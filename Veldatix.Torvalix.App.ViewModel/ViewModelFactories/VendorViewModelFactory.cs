/*
 * Builds a VendorViewModel for one vendor from the injected shared services and vendor repository,
 * plus the caller's navigation service, optional project id and count of open applications. The
 * count is taken as given; no applications are counted here.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class VendorViewModelFactory : IVendorViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IVendorRepository _vendorRepository;

        public VendorViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            IVendorRepository vendorRepository)
        {
            _viewModelEssentials = viewModelEssentials;
            _vendorRepository = vendorRepository;
        }

        /// <summary>
        /// projectId may be null; both it and noOfOpenApplications are forwarded as is.
        /// </summary>
        public VendorViewModel GetVendorViewModel(Vendor vendor, INavigationService navigationService, Guid? projectId, int noOfOpenApplications)
        {
            return new VendorViewModel(vendor, _viewModelEssentials, navigationService, _vendorRepository, projectId,  noOfOpenApplications);
        }
    }
}
