using System.Globalization;
using Veldatix.Base.App.Service.Localization;


namespace Veldatix.Torvalix.App.Service.Localization
{
    /// <summary>
    /// Uses "null pattern": every lookup throws
    /// ResourceStringNotFoundException, so callers fall back
    /// to the embedded resources.
    /// </summary>
    public class NavResourceManager : IResourceManager
    {
        public string GetString(string name)
        {
            throw new ResourceStringNotFoundException($"String not found. ({name})");
        }

        /// <summary>
        /// The culture must not be null, because its Name is read for the message. A null culture
        /// raises NullReferenceException, which EmbeddedResources.Get does not catch.
        /// </summary>
        public string GetString(string name, CultureInfo culture)
        {
            throw new ResourceStringNotFoundException($"String not found. ({name}-{culture.Name})");
        }
    }
}
