/*
 * Declares an asynchronous handler that takes one IQueueItem and returns a bool.
 */
using Veldatix.Base.App.Model.Interfaces;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IQueueItemHandler
    {
        Task<bool> Handle(IQueueItem item);
    }
}
