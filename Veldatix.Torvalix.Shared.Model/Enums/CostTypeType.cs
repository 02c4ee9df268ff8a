namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum CostTypeType
    {
        /// <summary>
        /// Labor is 0, so a cost type that was never set reads as Labor.
        /// </summary>
        Labor,
        Material,
        Subcontracting,
        Plant,
        Sundry,
        Revenue,
        // What a get (plant) order line is charged as.
        Charge = Plant
    }
}
