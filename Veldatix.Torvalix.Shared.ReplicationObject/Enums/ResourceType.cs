/*
 * Resource kinds; Empty is the zero default and the other kinds run 1 to 3.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum ResourceType
{
    Empty = 0,
    Employee = 1,
    Subcontractor = 2,
    Plant = 3
}
