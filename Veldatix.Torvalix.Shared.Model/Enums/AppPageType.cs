/*
 * Lists the app's page kinds; no values are set, so they number from zero.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum AppPageType
    {
        Project,
        Element,
        Plot,
        ChecklistCopyLine,
        Issue,
        IssueBasedOnChecklistCopyLine,
        SettlementLine,
        ExtensionLine,
        GetOrder
    }
}
