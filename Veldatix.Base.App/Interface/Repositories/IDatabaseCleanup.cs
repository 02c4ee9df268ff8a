/*
 * Declares a parameterless Prune operation and an OnAfterPrune hook, neither returning a result.
 */
namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IDatabaseCleanup
    {
        void Prune();

        void OnAfterPrune();
    }
}
