/*
 * Binds ChecklistTemplateVersionLine entities to the supplied ISqliteStorage; every query and
 * write is inherited unchanged from GeneratedChecklistTemplateVersionLineRepository.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ChecklistTemplateVersionLineRepository : GeneratedChecklistTemplateVersionLineRepository, IChecklistTemplateVersionLineRepository
    {
        public ChecklistTemplateVersionLineRepository(ISqliteStorage storage) : base(storage)
        {
        }
    }
}
