/*
 * An IConnectionFactory for the main store that adds no members.
 */
namespace Veldatix.Base.App.Interface.Storage
{
    public interface IMainStoreConnectionFactory : IConnectionFactory
    {
    }
}
