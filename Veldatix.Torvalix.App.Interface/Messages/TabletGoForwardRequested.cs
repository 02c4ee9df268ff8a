/*
 * Defines NavigationInfo, which pairs a UiExperience string with Prism navigation parameters, and
 * an event type that publishes it.
 */
using Prism.Events;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class NavigationInfo
    {
        public string UiExperience { get; set; }
        public INavigationParameters Parameters { get; set; }
    }

    public class TabletGoForwardRequested : PubSubEvent<NavigationInfo>
    {
    }
}
