/*
 * Queue command that is compared by Name, so separately created instances with the same name are
 * equal and share a hash code. Its constructor is internal.
 */
namespace Veldatix.Base.App.Model.Enums
{
    public sealed class QueueCommand : ExtendableEnumBase
    {
        internal QueueCommand(string name) : base(name)
        {
        }

        public override bool Equals(object obj)
            => obj is QueueCommand command
               && Name == command.Name;

        public override int GetHashCode() => Name.GetHashCode();
    }
}
