/*
 * Extends the generated and base ChecklistCopyLink repositories with two operations. One adds a
 * link from a checklist copy to a LinkedToType target; the other deletes the checklist copies
 * linked to such a target.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IChecklistCopyLinkRepository : IGeneratedChecklistCopyLinkRepository,
        IRepository<ChecklistCopyLink>
    {
        void AddLink(Guid? checklistCopyId, LinkedToType linkedToType, Guid? linkedToId);
        void DeleteLinkedChecklistCopies(LinkedToType linkedToType, Guid? linkedToId);
    }
}
