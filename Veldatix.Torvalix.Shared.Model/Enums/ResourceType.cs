/*
 * Resource kinds numbered zero to three, with Empty first.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ResourceType
    {
        Empty,
        Employee,
        Subcontractor,
        Plant
    }
}
