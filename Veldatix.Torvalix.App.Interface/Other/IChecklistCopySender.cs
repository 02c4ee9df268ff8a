/*
 * Maps the app ChecklistCopy model to the shared replication-object type that has the same name.
 */
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface IChecklistCopySender
    {
        /// <summary>
        /// The return type is fully qualified because only the app model namespace is imported, and
        /// it defines a ChecklistCopy of its own.
        /// </summary>
        Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects.ChecklistCopy GetReplicationObject(ChecklistCopy checklistCopy);
    }
}
