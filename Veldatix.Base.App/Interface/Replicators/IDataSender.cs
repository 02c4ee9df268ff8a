/*
 * Sender chosen per queue item: IsMatch selects it, and Send returns a success flag.
 */
using Veldatix.Base.App.Model.Interfaces;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IDataSender
    {
        bool IsMatch(IQueueItem item);
        Task<bool> Send(IQueueItem item);
    }
}
