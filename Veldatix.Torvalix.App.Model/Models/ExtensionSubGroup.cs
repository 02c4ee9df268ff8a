/*
 * Concrete type over GeneratedExtensionSubGroup, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ExtensionSubGroup : GeneratedExtensionSubGroup, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
