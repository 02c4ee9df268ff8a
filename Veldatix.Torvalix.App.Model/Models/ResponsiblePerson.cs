/*
 * Responsible person model that adds nothing to its generated base class.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ResponsiblePerson : GeneratedResponsiblePerson
  {

  }
}
