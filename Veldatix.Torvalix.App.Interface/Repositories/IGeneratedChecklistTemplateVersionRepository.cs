/*
 * Adds lookup of a ChecklistTemplateVersion by a composite key of template code and int version,
 * so each version of one template code is fetched separately.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedChecklistTemplateVersionRepository : IRepository<ChecklistTemplateVersion>
    {
        ChecklistTemplateVersion Get(string checklistTemplateCode, int version);
        bool TryGet(string checklistTemplateCode, int version, out ChecklistTemplateVersion result);
    }
}
