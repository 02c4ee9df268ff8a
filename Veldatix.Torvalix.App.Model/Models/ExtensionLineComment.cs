/*
 * Comment entity whose write-only ParentId is never stored and instead writes the given value into
 * OptionId.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class ExtensionLineComment : GeneratedExtensionLineComment, IComment
  {
    [SQLite.Ignore]
    public Guid? ParentId { set => OptionId = value; }
  }
}
