/*
 * Concrete type over GeneratedExtensionMainGroup, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ExtensionMainGroup : GeneratedExtensionMainGroup, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
