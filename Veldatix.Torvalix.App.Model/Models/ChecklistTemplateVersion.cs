/*
 * Concrete type over GeneratedChecklistTemplateVersion that adds no members; all behaviour comes
 * from the base.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistTemplateVersion : GeneratedChecklistTemplateVersion
  {

  }
}
