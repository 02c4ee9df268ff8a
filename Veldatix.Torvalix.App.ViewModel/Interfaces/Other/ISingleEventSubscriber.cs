namespace Veldatix.Torvalix.App.ViewModel.Interfaces.Other
{
    /// <summary>
    /// An event subscriber that keeps at most one subscription per event.
    /// </summary>
    public interface ISingleEventSubscriber : IEventSubscriber
    {
    }
}
