/*
 * Enum of implementation statuses; it declares no named values at all.
 */
namespace Veldatix.Base.Shared.Model.Enums
{
    public enum ImplementationStatus
    {
    }
}
