/*
 * An IMessageQueue for high priority that adds no members.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IHighPrioMessageQueue : IMessageQueue
    {
    }
}
