/*
 * Stores links from checklists to items identified by a LinkedToType and id, and deletes a
 * checklist once no link refers to it. AddLink skips the insert when the same checklist, type and
 * id triple exists. DeleteLinkedChecklists collects every link for one linked item and passes each
 * to deleteLink, which removes the link first and then deletes the checklist if nothing else
 * points at it. Unlike the copy variant, the checklist repository is injected directly, not
 * through Lazy.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ChecklistLinkRepository : GeneratedChecklistLinkRepository, IChecklistLinkRepository
    {
        private readonly IChecklistRepository _checklistRepository;

        public ChecklistLinkRepository(ISqliteStorage storage, IChecklistRepository checklistRepository) : base(storage)
        {
            _checklistRepository = checklistRepository;
        }

        public void AddLink(Guid? checklistId, LinkedToType linkedToType, Guid? linkedToId)
        {
            // check if link already exists
            if (Exists(x => x.ChecklistId == checklistId && x.LinkedToType == linkedToType && x.LinkedToId == linkedToId))
            {
                return;
            }

            Insert(new ChecklistLink
            {
                ChecklistId = checklistId,
                LinkedToType = linkedToType,
                LinkedToId = linkedToId
            });
        }

        /// <summary>
        /// A checklist also linked to a different item keeps that other link, so it survives this
        /// call.
        /// </summary>
        public void DeleteLinkedChecklists(LinkedToType linkedToType, Guid? linkedToId)
        {
            // delete link and delete Checklist if no longer linked to something
            var links = FindSet(x => x.LinkedToType == linkedToType && x.LinkedToId == linkedToId);
            foreach (var link in links)
            {
                deleteLink(link);
            }
        }

        private void deleteLink(ChecklistLink checklistLink)
        {
            // delete checklist also if this is the last link
            var checklistId = checklistLink.ChecklistId;
            // Deleting the link before the Exists check matters: otherwise this link would still
            // match and the checklist would always survive.
            Delete(checklistLink);

            if (!Exists(x => x.ChecklistId == checklistId))
            {
                // delete checklist
                _checklistRepository.Delete(_checklistRepository.GetById(checklistId));
            }
        }

    }
}
