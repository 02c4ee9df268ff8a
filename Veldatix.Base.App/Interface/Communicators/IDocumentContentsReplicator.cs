/*
 * Pulls the content for a given file download asynchronously, returning nothing to the caller.
 */
using Veldatix.Base.App.Interface.Other;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IDocumentContentsReplicator
    {
        Task PullContentAsync(IFileDownload download);
    }
}
