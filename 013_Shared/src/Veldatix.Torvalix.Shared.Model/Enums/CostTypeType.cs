namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum CostTypeType
    {
        Labor,
        Material,
        Subcontracting,
        Plant,
        Sundry,
        Revenue
    }
}
