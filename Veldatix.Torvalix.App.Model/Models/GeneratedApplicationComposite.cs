/*
 * Abstract container that groups an Application, a signature and a list of line composites, each
 * replaced through SetProperty. BecameDirty reports a change when any of the three was swapped for
 * a different value.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedApplicationComposite : ModelBase
  {
    private Application _application;
    public  Application Application
    {
      get { return _application; }
      set { SetProperty(ref _application, value); }
    }
    private TORVALIXSignature _signature;
    public  TORVALIXSignature Signature
    {
      get { return _signature; }
      set { SetProperty(ref _signature, value); }
    }
    private IList<ApplicationLineComposite> _applicationLines;
    public  IList<ApplicationLineComposite> ApplicationLines
    {
      get { return _applicationLines; }
      set { SetProperty(ref _applicationLines, value); }
    }

    /// <summary>
    /// ApplicationLines compares by reference, so adding to or editing the same list object leaves
    /// the composite clean; only assigning a different list makes it dirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedApplicationComposite>(original);
      return
      Application != cast.Application ||
      Signature != cast.Signature ||
      ApplicationLines != cast.ApplicationLines ||
      OtherwiseBecameDirty(cast);
    }
  }
}
