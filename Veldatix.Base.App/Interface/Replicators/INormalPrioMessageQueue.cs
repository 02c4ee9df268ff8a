/*
 * An IMessageQueue for normal priority that adds no members.
 */
namespace Veldatix.Base.App.Interface.Replicators
{
    public interface INormalPrioMessageQueue : IMessageQueue
    {
    }
}
