/*
 * Stores links from checklist copies to items identified by a LinkedToType and id, and deletes a
 * checklist copy once its last link is gone. AddLink inserts only when the same copy, type and id
 * triple is not already stored. DeleteLinkedChecklistCopies finds every link for one linked item
 * and hands each to deleteLink, which removes the link and then checks whether any link still
 * points at that copy. The copy repository is reached through Lazy, so it is resolved only when a
 * copy must be deleted.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ChecklistCopyLinkRepository : GeneratedChecklistCopyLinkRepository, IChecklistCopyLinkRepository
    {
        private readonly Lazy<IChecklistCopyRepository> _checklistCopyRepository;

        public ChecklistCopyLinkRepository(ISqliteStorage storage, Lazy<IChecklistCopyRepository> checklistCopyRepository) : base(storage)
        {
            _checklistCopyRepository = checklistCopyRepository;
        }

        /// <summary>
        /// Calling twice with the same three arguments still leaves a single link, because the
        /// Exists check returns early.
        /// </summary>
        public void AddLink(Guid? checklistCopyId, LinkedToType linkedToType, Guid? linkedToId)
        {
            // check if link already exists
            if (Exists(x => x.ChecklistCopyId == checklistCopyId && x.LinkedToType == linkedToType && x.LinkedToId == linkedToId))
            {
                return;
            }

            Insert(new ChecklistCopyLink
            {
                ChecklistCopyId = checklistCopyId,
                LinkedToType = linkedToType,
                LinkedToId = linkedToId
            });
        }

        public void DeleteLinkedChecklistCopies(LinkedToType linkedToType, Guid? linkedToId)
        {
            // delete link and delete Checklist if no longer linked to something
            var links = FindSet(x => x.LinkedToType == linkedToType && x.LinkedToId == linkedToId);
            foreach (var link in links)
            {
                deleteLink(link);
            }
        }

        /// <summary>
        /// Runs once per link, so a copy shared by several links of the same item is deleted only
        /// after the last of them is removed.
        /// </summary>
        private void deleteLink(ChecklistCopyLink checklistCopyLink)
        {
            // delete checklist also if this is the last link
            var checklistCopyId = checklistCopyLink.ChecklistCopyId;
            // The link must be removed before the Exists check, or it would still count and the
            // copy would never be found unreferenced.
            Delete(checklistCopyLink);

            if (!Exists(x => x.ChecklistCopyId == checklistCopyId))
            {
                // delete checklist
                _checklistCopyRepository.Value.Delete(_checklistCopyRepository.Value.GetById(checklistCopyId));
            }
        }

    }
}
