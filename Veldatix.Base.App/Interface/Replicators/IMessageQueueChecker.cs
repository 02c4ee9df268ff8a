/*
 * Declares generic checks of whether a ModelBase entity is queued, overall or per priority, with
 * an optional command defaulting to null.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IMessageQueueChecker
    {
        bool IsQueued<T>(T entity, string command = null) where T : ModelBase;
        bool IsQueuedHighPrio<T>(T entity, string command = null) where T : ModelBase;
        bool IsQueuedNormalPrio<T>(T entity, string command = null) where T : ModelBase;
    }
}
