/*
 * Cost categories with explicit values 0 to 5; Labor is the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum CostTypeType
{
    Labor = 0,
    Material = 1,
    Subcontracting = 2,
    Plant = 3,
    Sundry = 4,
    Revenue = 5
}
