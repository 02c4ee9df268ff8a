/*
 * Fetches the content for a file download asynchronously and returns it as a string.
 */
using Veldatix.Base.App.Interface.Other;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IDocumentContentsCommunicator
    {
        Task<string> GetContentAsync(IFileDownload download);
    }
}
