/*
 * Comment entity whose write-only ParentId writes straight into ChecklistCopyLineId and is never
 * stored itself.
 */
using System;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class ChecklistCopyLineComment : GeneratedChecklistCopyLineComment, IComment
  {
    [SQLite.Ignore]
    public Guid? ParentId { set => ChecklistCopyLineId = value; }
  }
}
