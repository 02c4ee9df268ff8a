/*
 * Issue filter depth; both project-wide aliases equal ThisLevelAndBelow.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum IssueFilterLevelType
    {
        ThisLevelOnly,
        ThisLevelAndBelow,
        AllGroupingsInProject = ThisLevelAndBelow,
        Project = ThisLevelAndBelow
    }
}
