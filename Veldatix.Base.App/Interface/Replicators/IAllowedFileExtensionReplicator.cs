/*
 * An ICommonDataPuller for allowed file extensions that adds no members.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IAllowedFileExtensionReplicator : ICommonDataPuller
    {
    }
}
