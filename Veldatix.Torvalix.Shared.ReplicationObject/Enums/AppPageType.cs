/*
 * Lists page kinds with explicit values 0 through 8, so reordering members leaves the numbers
 * unchanged.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.Enums;

public enum AppPageType
{
    Project = 0,
    Element = 1,
    Plot = 2,
    ChecklistCopyLine = 3,
    Issue = 4,
    IssueBasedOnChecklistCopyLine = 5,
    SettlementLine = 6,
    ExtensionLine = 7,
    GetOrder = 8
}
