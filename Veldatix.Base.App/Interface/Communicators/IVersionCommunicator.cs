/*
 * Asynchronously returns an AppConfig model from a version lookup.
 */
using Veldatix.Base.App.Model.Models;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Communicators
{
    public interface IVersionCommunicator
    {
        Task<AppConfig> GetProxyAndNavVersions();
    }
}
