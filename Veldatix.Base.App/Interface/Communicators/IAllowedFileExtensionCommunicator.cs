/*
 * Fetches, asynchronously, the file extensions the app may accept as AllowedFileExtension models.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Model.Models;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IAllowedFileExtensionCommunicator
    {
        Task<IEnumerable<AllowedFileExtension>> GetAllowedFileExtensionsAsync();
    }
}
