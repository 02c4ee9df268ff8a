/*
 * An IConnectionFactory for the event log store that adds no members.
 */
namespace Veldatix.Base.App.Interface.Storage
{
    public interface IEventlogStoreConnectionFactory : IConnectionFactory
    {
    }
}
