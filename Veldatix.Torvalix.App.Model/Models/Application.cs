/*
 * Concrete application entity over GeneratedApplication, marked with the ISystemId interface,
 * adding no members.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class Application : GeneratedApplication, Veldatix.Base.App.Model.Interfaces.ISystemId
  {

  }
}
