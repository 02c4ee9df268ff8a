/*
 * Runs an asynchronous check on a URL string; the Task returns no result.
 */
using System.Threading.Tasks;

namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public interface IUrlValidator
    {
        Task ExecuteAsync(string url);
    }
}
