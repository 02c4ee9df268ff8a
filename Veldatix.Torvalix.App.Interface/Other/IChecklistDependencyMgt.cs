/*
 * Declares stateful handling of ChecklistCopyLine dependencies: Init takes the lines, and the
 * parameterless GetInitalized and the update calls then work on them. UpdateVisibilities raises
 * its event unless raiseEvent is false.
 */
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface IChecklistDependencyMgt
    {
        void Init(IList<ChecklistCopyLine> checklistCopyLines);
        IList<ChecklistCopyLine> GetInitalized();

        void UpdateMeetsDependencyConditions(ChecklistCopyLine checklistCopyLine);
        void UpdateVisibilities(bool raiseEvent = true);
    }
}
