/*
 * Numbers five document usage kinds from 0 to 4.
 */
namespace Veldatix.Base.Shared.ReplicationObject.Enums
{
    public enum DocumentUsageType
    {
        Issue = 0,
        Component = 1,
        Inspection = 2,
        Reports = 3,
        Profile = 4
    }
}
