/*
 * Declares a lookup of a string by its name.
 */
namespace Veldatix.Base.App.Service.Localization
{
    public interface IResources
    {
        string Get(string name);
    }
}
