/*
 * Concrete dependency entity over its generated base, marked with ISystemId, adding no members.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistTemplateVersionLineDependency : GeneratedChecklistTemplateVersionLineDependency, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
