/*
 * Concrete delivery entity over GeneratedDelivery, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Delivery : GeneratedDelivery, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
