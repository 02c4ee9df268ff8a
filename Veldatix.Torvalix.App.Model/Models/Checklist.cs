/*
 * Concrete checklist entity over GeneratedChecklist, marked with the ISystemId interface, adding
 * no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Checklist : GeneratedChecklist, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
