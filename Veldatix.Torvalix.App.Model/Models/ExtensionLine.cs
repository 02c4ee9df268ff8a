/*
 * Concrete type over GeneratedExtensionLine, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ExtensionLine : GeneratedExtensionLine, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
