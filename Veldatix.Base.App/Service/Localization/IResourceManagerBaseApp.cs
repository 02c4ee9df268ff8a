/*
 * An IResourceManager for the base app that adds no members.
 */
namespace Veldatix.Base.App.Service.Localization
{
    public interface IResourceManagerBaseApp : IResourceManager
    {
    }
}
