/*
 * An ICommonDataPuller for versions that adds no members.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IVersionReplicator : ICommonDataPuller
    {
    }
}
