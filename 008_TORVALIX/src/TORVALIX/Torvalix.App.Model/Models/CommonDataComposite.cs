namespace Veldatix.Torvalix.App.Model.Models
{
  public class CommonDataComposite : GeneratedCommonDataComposite
  {
  }
}
