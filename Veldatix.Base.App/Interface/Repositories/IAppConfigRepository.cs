/*
 * Declares reading the AppConfig, with optional warning suppression, plus a Flush call.
 */
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IAppConfigRepository
    {
        AppConfig Get(bool suppressWarnings = false);

        void Flush();
    }
}
