/*
 * Concrete entity over GeneratedDeletedChecklistCopyLink, marked with ISystemId, adding no
 * members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class DeletedChecklistCopyLink : GeneratedDeletedChecklistCopyLink, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
