/*
 * Prism event type whose payload is a whole Project model instance.
 */
using Veldatix.Torvalix.App.Model.Models;
using Prism.Events;

namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class ProjectFeaturesUpdated : PubSubEvent<Project>
    {
    }
}
