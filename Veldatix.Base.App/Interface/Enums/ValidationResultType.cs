/*
 * Validation severities numbered 0 to 3; None aliases Pass and Hard aliases Error.
 */
namespace Veldatix.Base.App.Interface.Enums
{
    public enum ValidationResultType
    {
        Pass,
        Warning,
        Error,
        CriticalError,
        None = Pass,
        Hard = Error
    }
}
