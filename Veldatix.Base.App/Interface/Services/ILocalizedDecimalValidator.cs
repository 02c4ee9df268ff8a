/*
 * Declares validation of new decimal text against the old text, optionally with a minimum,
 * alongside an exposed ILocalize.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface ILocalizedDecimalValidator
    {
        ILocalize Localize { get; }

        string Validate(string newValue, string oldValue);

        string Validate(string newValue, string oldValue, decimal minValue);
    }
}
