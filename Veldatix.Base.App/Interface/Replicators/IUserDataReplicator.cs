
/*
 * Declares three parameterless push calls that return nothing to check.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IUserDataReplicator
    {
        void PushAppVersion();
        void PushLastCommonDataSync();
        void PushClientInformation();
    }
}
