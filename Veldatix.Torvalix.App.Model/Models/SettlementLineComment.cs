/*
 * Settlement line comment whose IComment ParentId, ignored by SQLite storage, sets BaseLineId.
 */
using System;
using SQLite;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class SettlementLineComment : GeneratedSettlementLineComment, IComment
  {
      [Ignore]
      public Guid? ParentId { set => BaseLineId = value; }
  }
}
