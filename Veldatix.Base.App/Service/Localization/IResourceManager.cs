using System.Globalization;

namespace Veldatix.Base.App.Service.Localization
{
    /// <summary>
    /// Interface for resource managers
    /// </summary>
    public interface IResourceManager
    {
        /// <summary>
        /// Find resource by name in current culture.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>String for given name in current culture.</returns>
        string GetString(string name);

        /// <summary>
        /// Find resource by name in the specified culture.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="culture">Culture to find the resource in</param>
        /// <returns>String for given name in specified culture.</returns>
        string GetString(string name, CultureInfo culture);
    }
}
