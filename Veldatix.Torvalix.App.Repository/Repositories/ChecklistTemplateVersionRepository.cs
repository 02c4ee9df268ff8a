/*
 * Binds ChecklistTemplateVersion entities to the supplied ISqliteStorage; every query and write is
 * inherited unchanged from GeneratedChecklistTemplateVersionRepository.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ChecklistTemplateVersionRepository : GeneratedChecklistTemplateVersionRepository, IChecklistTemplateVersionRepository
    {
        public ChecklistTemplateVersionRepository(ISqliteStorage storage) : base(storage)
        {
        }
    }
}
