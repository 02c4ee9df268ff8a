/*
 * Declares a single parameterless Execute entry point with no result.
 */
namespace Veldatix.Base.App.Interface.Storage
{
    public interface IDataUpgrade
    {
        void Execute();
    }
}
