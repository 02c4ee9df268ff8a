/*
 * Concrete type over GeneratedExtensionGroup, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ExtensionGroup : GeneratedExtensionGroup, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
