/*
 * Declares a query and a setter for whether the data upgrade of a given IAppModel is completed.
 */
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IAppModelVersionUpdater
    {
        bool IsDataUpgradeCompleted(IAppModel appModel);
        void SetDataUpgradeCompleted(IAppModel appModel);
    }
}
