/*
 * Kinds of parent identifier for a document, numbered 0 to 9 in declaration order.
 */
namespace Veldatix.Base.Shared.Model.Enums
{
    public enum DocumentParentIdentifierType
    {
        SubOrderOCXNotSubOrder,
        SubOrderOCXPONumber,
        Project,
        Plot,
        Element,
        Issue,
        ChecklistCopyLine,
        ChecklistTemplateVersionLine,
        SettlementLine,
        ExtensionLine
    }
}
