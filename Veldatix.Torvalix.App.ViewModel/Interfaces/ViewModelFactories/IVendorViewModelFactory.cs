/*
 * Contract for wrapping a Vendor in its view model, with a nullable project id and a
 * caller-supplied count of open applications.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IVendorViewModelFactory
    {
        VendorViewModel GetVendorViewModel(Vendor vendor, INavigationService navigationService, Guid? projectId, int noOfOpenApplications);
    }
}
