/*
 * Effect a dependency has on showing or hiding a line; Empty is the zero default.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum DependencyEffectType
{
    Empty = 0,
    ShowLine = 1,
    HideLine = 2
}
