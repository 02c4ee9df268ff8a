/*
 * Builds a plot's navigation key from the owning project's number followed by the plot number. The
 * project is looked up through a project repository that is resolved on first use.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class PlotRepository : GeneratedPlotRepository, IPlotRepository
    {
        readonly Lazy<IProjectRepository> _projectRepository;

        public PlotRepository(ISqliteStorage storage, Lazy<IProjectRepository> projectRepository) : base(storage)
        {
            _projectRepository = projectRepository;
        }

        public object[] GetNavKey(Plot plot)
        {
            // If the project id resolves to no project, an empty key is returned instead of a
            // partial one. Project 100 with plot 7 gives [100, 7].
            if (!_projectRepository.Value.TryGetById(plot.ProjectId, out var project))
            {
                return new object[] { };
            }

            return new object[] { project.No, plot.No };
        }
    }
}
