/*
 * Settlement quantity model: the generated quantity exposed through ISystemId, nothing added.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class SettlementQuantity : GeneratedSettlementQuantity, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
