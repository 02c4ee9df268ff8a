/*
 * Exposes a settable ICommand together with a settable command parameter.
 */
using System.Windows.Input;

namespace Veldatix.Base.App.Behaviors
{
    public interface ICommandable
    {
        ICommand Command { get; set; }
        object CommandParameter { get; set; }
    }
}
