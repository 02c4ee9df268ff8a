/*
 * Concrete subsite mapping type; its fields and dirty checking come from
 * GeneratedAppPageDocumentPortalSubsite.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class AppPageDocumentPortalSubsite : GeneratedAppPageDocumentPortalSubsite
  {

  }
}
