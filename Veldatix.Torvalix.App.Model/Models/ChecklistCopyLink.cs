/*
 * Concrete link entity over GeneratedChecklistCopyLink, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistCopyLink : GeneratedChecklistCopyLink, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
    
  }
}
