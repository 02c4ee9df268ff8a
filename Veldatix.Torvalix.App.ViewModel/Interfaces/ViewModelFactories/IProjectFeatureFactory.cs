/*
 * Contract for listing a project's available feature view models, given the project and a Prism
 * DelegateCommand taking a string.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Other;
using Prism.Commands;
using System.Collections.Generic;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IProjectFeatureFactory
    {
        IEnumerable<ProjectFeatureViewModel> GetAvailableProjectFeatures(DelegateCommand<string> navigateCommand, Project project);
    }
}
