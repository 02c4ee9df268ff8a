/*
 * Abstract wrapper around a single ApplicationLine, set through SetProperty, with a dirty check on
 * that reference.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedApplicationLineComposite : ModelBase
  {
    private ApplicationLine _applicationLine;
    public  ApplicationLine ApplicationLine
    {
      get { return _applicationLine; }
      set { SetProperty(ref _applicationLine, value); }
    }

    /// <summary>
    /// Reports dirty when a different ApplicationLine is assigned, then defers to
    /// OtherwiseBecameDirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedApplicationLineComposite>(original);
      return
      ApplicationLine != cast.ApplicationLine ||
      OtherwiseBecameDirty(cast);
    }
  }
}
