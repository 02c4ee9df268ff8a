/*
 * Builds a seven-part navigation key for an ExtensionLine by looking up, in order, its project,
 * its plot, the plot's house model, and its main group, group, subgroup and extension. Each lookup
 * goes through its own lazily created repository, and the key is produced only if every one
 * succeeds. The key runs from the broadest level to the narrowest, pairing the project and plot
 * numbers with five codes.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ExtensionLineRepository : GeneratedExtensionLineRepository, IExtensionLineRepository
    {
        /// <summary>
        /// These Lazy wrappers hold concrete repository classes, not interfaces, and create each
        /// one only when GetNavKey first reads its Value.
        /// </summary>
        private readonly Lazy<ProjectRepository> _projectRepository;
        private readonly Lazy<PlotRepository> _plotRepository;
        private readonly Lazy<HouseModelRepository> _houseModelRepository;
        private readonly Lazy<ExtensionMainGroupRepository> _extensionMainGroupRepository;
        private readonly Lazy<ExtensionGroupRepository> _extensionGroupRepository;
        private readonly Lazy<ExtensionSubGroupRepository> _extensionSubGroupRepository;
        private readonly Lazy<ExtensionRepository> _extensionRepository;

        public ExtensionLineRepository(ISqliteStorage storage,
            Lazy<ProjectRepository> projectRepository,
            Lazy<PlotRepository> plotRepository,
            Lazy<HouseModelRepository> houseModelRepository,
            Lazy<ExtensionMainGroupRepository> extensionMainGroupRepository,
            Lazy<ExtensionGroupRepository> extensionGroupRepository,
            Lazy<ExtensionSubGroupRepository> extensionSubGroupRepository,
            Lazy<ExtensionRepository> extensionRepository) : base(storage)
        {
            _projectRepository = projectRepository;
            _plotRepository = plotRepository;
            _houseModelRepository = houseModelRepository;
            _extensionMainGroupRepository = extensionMainGroupRepository;
            _extensionGroupRepository = extensionGroupRepository;
            _extensionSubGroupRepository = extensionSubGroupRepository;
            _extensionRepository = extensionRepository;
        }

        /// <summary>
        /// Hides the base GetNavKey with new. It stops at the first failed lookup and returns an
        /// empty array, so later repositories are not touched; with every lookup found, the result
        /// is [project No, plot No, house model Code, main group Code, group Code, subgroup Code,
        /// extension Code].
        /// </summary>
        public new object[] GetNavKey(ExtensionLine extensionLine)
        {
            if (!_projectRepository.Value.TryGetById(extensionLine.ProjectId, out var project))
            {
                return new object[0];
            }
            if (!_plotRepository.Value.TryGetById(extensionLine.PlotId, out var plot))
            {
                return new object[0];
            }
            // The house model is taken from the plot rather than from the line, so this step
            // depends on the plot found just above.
            if (!_houseModelRepository.Value.TryGetById(plot.HouseModelId, out var houseModel))
            {
                return new object[0];
            }
            if (!_extensionMainGroupRepository.Value.TryGetById(extensionLine.MainGroupId, out var mainGroup))
            {
                return new object[0];
            }
            if (!_extensionGroupRepository.Value.TryGetById(extensionLine.GroupId, out var group))
            {
                return new object[0];
            }
            if (!_extensionSubGroupRepository.Value.TryGetById(extensionLine.SubGroupId, out var subGroup))
            {
                return new object[0];
            }
            if (!_extensionRepository.Value.TryGetById(extensionLine.ExtensionId, out var extension))
            {
                return new object[0];
            }
            return new object[]
                { project.No, plot.No, houseModel.Code, mainGroup.Code, group.Code, subGroup.Code, extension.Code };
        }
    }
}
