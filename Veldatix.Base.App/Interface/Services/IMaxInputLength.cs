/*
 * Declares looking up an int maximum input length by property name.
 */
namespace Veldatix.Base.App.Interface.Services
{

    public interface IMaxInputLength
    {
        int Get(string propertyName);
    }
}
