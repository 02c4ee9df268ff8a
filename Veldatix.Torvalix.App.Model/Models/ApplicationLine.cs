/*
 * Application line entity adding a settable UseOpen flag that the generated BecameDirty never
 * compares.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class ApplicationLine : GeneratedApplicationLine, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
    public bool UseOpen { get; set; }
    
  }
}
