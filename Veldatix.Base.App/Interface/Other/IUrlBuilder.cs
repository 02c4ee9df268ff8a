/*
 * Builds a full URL string from a relative URL.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IUrlBuilder
    {
        string CreateUrl(string relativeUrl);
    }
}
