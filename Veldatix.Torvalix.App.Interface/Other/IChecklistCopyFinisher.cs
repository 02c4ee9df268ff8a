/*
 * Declares an asynchronous finish step for a ChecklistCopy that reports its outcome as a bool.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface IChecklistCopyFinisher
    {
        Task<bool> Finish(ChecklistCopy checklistCopy);
    }
}
