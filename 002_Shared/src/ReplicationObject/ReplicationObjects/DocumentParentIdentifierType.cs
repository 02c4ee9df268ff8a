namespace Veldatix.Base.Shared.Model.Enums
{
    public enum DocumentParentIdentifierType
    {
        SubOrderOCXNotSubOrder,
        SubOrderOCXPONumber
    }
}
