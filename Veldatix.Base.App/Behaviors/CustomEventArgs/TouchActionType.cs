/*
 * Six touch phases: entering, pressing, moving, releasing, exiting or cancelling.
 */
namespace Veldatix.Base.App.Behaviors.CustomEventArgs
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled,
    }
}
