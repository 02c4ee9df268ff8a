/*
 * Purchase line model: the generated purchase line exposed through ISystemId, with nothing added.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class PurchaseLine : GeneratedPurchaseLine, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
