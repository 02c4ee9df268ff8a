/*
 * Supplies a list of IDataUpgradeStep instances.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Storage;

namespace Veldatix.Base.App.Service.DataUpgrade
{
    public interface IUpgradeStepsFactory
    {
        List<IDataUpgradeStep> GetUpgradeSteps();
    }
}
