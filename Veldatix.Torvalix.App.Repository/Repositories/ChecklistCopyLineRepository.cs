/*
 * Builds a navigation key for a ChecklistCopyLine from its parent checklist copy's No and the
 * line's LineNo, fetching the parent through a lazily resolved IChecklistCopyRepository.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class ChecklistCopyLineRepository : GeneratedChecklistCopyLineRepository, IChecklistCopyLineRepository
    {
        private readonly Lazy<IChecklistCopyRepository> _checklistCopyRepository;

        public ChecklistCopyLineRepository(ISqliteStorage storage, Lazy<IChecklistCopyRepository> checklistCopyRepository) : base(storage)
        {
            _checklistCopyRepository = checklistCopyRepository;
        }

        public new object[] GetNavKey(ChecklistCopyLine checklistCopyLine)
        {
            if (!_checklistCopyRepository.Value.TryGetById(checklistCopyLine.ChecklistCopyId, out var tuple))
            {
                return new object[0];
            }
            return new object[] { tuple.No, checklistCopyLine.LineNo };
        }
    }
}
