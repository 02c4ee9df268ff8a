/*
 * Purchase order model: the generated purchase order exposed through ISystemId, nothing added.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class PurchaseOrder : GeneratedPurchaseOrder, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
