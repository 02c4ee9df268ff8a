/*
 * Room model: the generated room exposed through ISystemId, nothing added.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Room : GeneratedRoom, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
