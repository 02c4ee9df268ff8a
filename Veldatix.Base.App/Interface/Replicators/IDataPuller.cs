/*
 * Pulls data asynchronously and saves the pulled data to the repository.
 */
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IDataPuller
    {
        Task PullAsync();
        void SaveToRepository();
    }
}
