/*
 * An IConnectionFactory for the blob store that adds no members.
 */
namespace Veldatix.Base.App.Interface.Storage
{
    public interface IBlobStoreConnectionFactory : IConnectionFactory
    {
    }
}
