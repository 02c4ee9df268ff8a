/*
 * Declares an asynchronous file pick returning basic file info, optionally limited to given
 * extensions, with the limit defaulting to null.
 */
using Veldatix.Base.App.Interface.Other;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IFilePickerService
    {
        Task<IFileBasicInfo> PickFileAsync(IEnumerable<string> allowedFileExtensions = null);
    }
}
