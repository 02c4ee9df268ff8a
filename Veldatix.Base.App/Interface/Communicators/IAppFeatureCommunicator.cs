/*
 * Fetches, asynchronously, the feature records for the app identified by the given code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IAppFeatureCommunicator
    {
        Task<IEnumerable<AppFeature>> GetAppFeaturesAsync(string appCode);
    }
}
