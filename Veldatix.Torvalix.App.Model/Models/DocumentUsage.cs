/*
 * Extends the base document usage with a nullable project id and includes that id in dirty
 * checking.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class DocumentUsage : Veldatix.Base.App.Model.Models.DocumentUsage, ISystemId
  {
    public Guid? ProjectId { get; set; }

    /// <summary>
    /// Compares ProjectId first and short-circuits to true on a difference; otherwise the base
    /// class's OtherwiseBecameDirty decides.
    /// </summary>
    public override bool OtherwiseBecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<DocumentUsage>(original);
      return
      ProjectId != cast.ProjectId ||
      base.OtherwiseBecameDirty(cast);
    }
  }
}
