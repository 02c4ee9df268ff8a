using System.Collections.ObjectModel;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>
    /// Observable Behaviors Collection
    /// </summary>
    public class BehaviorCollection : ObservableCollection<IBehavior>
    {
    }
}
