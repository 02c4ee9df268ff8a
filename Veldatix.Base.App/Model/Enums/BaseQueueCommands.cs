/*
 * Built-in queue commands. Create takes each name from its field through CallerMemberName, so
 * Eot.Name is "Eot".
 */
using System.Runtime.CompilerServices;

namespace Veldatix.Base.App.Model.Enums
{
    public abstract class BaseQueueCommands
    {
        public static readonly QueueCommand Eot = Create();
        public static readonly QueueCommand SendDataChunk = Create();

        protected static QueueCommand Create([CallerMemberName] string name = null)
        {
            return new QueueCommand(name);
        }
    }
}
