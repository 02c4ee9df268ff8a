/*
 * Concrete cost object entity over GeneratedCostObject that adds no members; all behaviour comes
 * from the base.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class CostObject : GeneratedCostObject
  {
    
  }
}
