/*
 * Project data composite that adds nothing to its generated base GeneratedProjectDataComposite.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ProjectDataComposite : GeneratedProjectDataComposite
  {

  }
}
