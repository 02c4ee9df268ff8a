/*
 * Also implements ITorvalixRepository<Project>. A project's navigation key is a one-element array
 * holding its number.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ProjectRepository : GeneratedProjectRepository, IProjectRepository, ITorvalixRepository<Project>
    {
        public ProjectRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public object[] GetNavKey(Project project)
        {
            return new object[]{project.No};
        }
    }
}
