/*
 * Extends the generated and base ChecklistLink repositories with two operations: adding a link
 * from a checklist to a LinkedToType target and deleting the checklists linked to that target.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IChecklistLinkRepository : IGeneratedChecklistLinkRepository,
        IRepository<ChecklistLink>
    {
        void AddLink(Guid? checklistId, LinkedToType linkedToType, Guid? linkedToId);
        void DeleteLinkedChecklists(LinkedToType linkedToType, Guid? linkedToId);
    }

}
