/*
 * Loads localized resources for the AppResources resource set, using that type's full name as the
 * base name and its assembly as the source.
 */
using System.Reflection;
using System.Resources;

namespace Veldatix.Base.App.Service.Localization
{
	public class EmbeddedResourceManager : ResourceManager, IResourceManagerBaseApp
	{
		public EmbeddedResourceManager() : base(typeof(AppResources).FullName, typeof(AppResources).GetTypeInfo().Assembly)
		{
		}
	}
}
