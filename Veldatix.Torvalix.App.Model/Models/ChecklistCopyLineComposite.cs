/*
 * Concrete type over GeneratedChecklistCopyLineComposite that adds no members; all behaviour comes
 * from the base.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistCopyLineComposite : GeneratedChecklistCopyLineComposite
  {

  }
}
