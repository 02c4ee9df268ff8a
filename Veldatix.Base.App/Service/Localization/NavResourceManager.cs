/*
 * Resource manager that never finds a string. Both overloads throw ResourceStringNotFoundException
 * with the name, plus the culture name in the second, so a caller such as EmbeddedResources.Get
 * falls back to its other source.
 */
using System.Globalization;

namespace Veldatix.Base.App.Service.Localization
{
    /// <summary>
    /// Resource manager for translations from NAV.
    /// </summary>
    public class NavResourceManager : IResourceManager
    {
        public string GetString(string name)
        {
            throw new ResourceStringNotFoundException($"String not found. ({name})");
        }

        public string GetString(string name, CultureInfo culture)
        {
            throw new ResourceStringNotFoundException($"String not found. ({name}-{culture.Name})");
        }
    }
}
