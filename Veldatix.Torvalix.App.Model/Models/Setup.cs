/*
 * Setup model that adds nothing to its generated base class GeneratedSetup.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Setup : GeneratedSetup
  {

  }
}
