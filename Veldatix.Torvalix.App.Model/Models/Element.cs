/*
 * Concrete element entity over GeneratedElement, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Element : GeneratedElement, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
  }
}
