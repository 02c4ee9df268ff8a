/*
 * Builds a navigation key for an Element from its project's No and its own Code, looking the
 * project up through a lazily resolved IProjectRepository.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ElementRepository : GeneratedElementRepository, IElementRepository
    {
        private readonly Lazy<IProjectRepository> _projectRepository;

        public ElementRepository(ISqliteStorage storage, Lazy<IProjectRepository> projectRepository) : base(storage)
        {
            _projectRepository = projectRepository;
        }

        /// <summary>
        /// Hides the base GetNavKey with new; an unknown ProjectId gives an empty array, while
        /// project No 7 and code "A1" give [7, "A1"].
        /// </summary>
        public new object[] GetNavKey(Element element)
        {
            if (!_projectRepository.Value.TryGetById(element.ProjectId, out var project))
            {
                return new object[0];
            }
            return new object[] { project.No, element.Code };
        }
    }
}
