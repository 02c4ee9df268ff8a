/*
 * Concrete extension entity over GeneratedExtension, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Extension : GeneratedExtension, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
