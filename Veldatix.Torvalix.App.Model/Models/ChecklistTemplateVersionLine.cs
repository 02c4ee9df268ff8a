/*
 * Template version line entity that adds a nullable index as an auto-property, with no SetProperty
 * call and no dirty comparison.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistTemplateVersionLine : GeneratedChecklistTemplateVersionLine, Veldatix.Base.App.Model.Interfaces.ISystemId
  {   
    public int? ChecklistTemplateVersionIdx { get; set; }
    
  }
}
