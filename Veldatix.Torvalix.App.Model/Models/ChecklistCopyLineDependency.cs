/*
 * Dependency entity that carries an in-memory flag recording whether its condition is met.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistCopyLineDependency : GeneratedChecklistCopyLineDependency, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
    private bool _meetsDependencyCondition;

    /// <summary>
    /// A plain setter with no SetProperty call, which SQLite ignores, so the value is lost on
    /// reload.
    /// </summary>
    [SQLite.Ignore]
    public bool MeetsDependencyCondition
    {
      get => _meetsDependencyCondition;
      set => _meetsDependencyCondition = value;
    }
  }
}
