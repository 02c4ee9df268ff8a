/*
 * Recording source; SettlementLine shares SettlementQuantity's value, one.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum RecordingProcessBasedOnType
    {
        Plot,
        SettlementQuantity,
        SettlementLine = SettlementQuantity
    }
}
