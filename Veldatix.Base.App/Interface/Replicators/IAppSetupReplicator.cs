/*
 * An ICommonDataPuller for the app setup that adds no members.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IAppSetupReplicator : ICommonDataPuller
    {
    }
}
