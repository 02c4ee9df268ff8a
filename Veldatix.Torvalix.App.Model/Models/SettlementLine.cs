/*
 * Settlement line model: the generated settlement line exposed through ISystemId, nothing added.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class SettlementLine : GeneratedSettlementLine, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
