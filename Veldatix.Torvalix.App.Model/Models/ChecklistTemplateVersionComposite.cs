/*
 * Concrete type over GeneratedChecklistTemplateVersionComposite that adds no members; all
 * behaviour comes from the base.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistTemplateVersionComposite : GeneratedChecklistTemplateVersionComposite
  {
   
  }
}
