/*
 * Concrete checklist copy entity over GeneratedChecklistCopy, marked with ISystemId, adding no
 * members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistCopy : GeneratedChecklistCopy, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
    
  }
}
