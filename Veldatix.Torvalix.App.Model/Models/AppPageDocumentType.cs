/*
 * Concrete type over GeneratedAppPageDocumentType that adds nothing; its fields and dirty checking
 * come from the base.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class AppPageDocumentType : GeneratedAppPageDocumentType
  {

  }
}
