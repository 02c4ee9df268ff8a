/*
 * Abstract container holding five lists: applications, their lines, purchase orders, purchase
 * lines and signatures. Each list is replaced whole through SetProperty. BecameDirty asks whether
 * any list is a different instance from the earlier copy's before deferring to
 * OtherwiseBecameDirty.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedApplicationDataComposite : ModelBase
  {
    /// <summary>
    /// Null until assigned, because no list is created here; callers must assign a list before
    /// adding items.
    /// </summary>
    private IList<Application> _applications;
    public  IList<Application> Applications
    {
      get { return _applications; }
      set { SetProperty(ref _applications, value); }
    }
    private IList<ApplicationLine> _applicationLines;
    public  IList<ApplicationLine> ApplicationLines
    {
      get { return _applicationLines; }
      set { SetProperty(ref _applicationLines, value); }
    }
    private IList<PurchaseOrder> _purchaseOrders;
    public  IList<PurchaseOrder> PurchaseOrders
    {
      get { return _purchaseOrders; }
      set { SetProperty(ref _purchaseOrders, value); }
    }
    private IList<PurchaseLine> _purchaseLines;
    public  IList<PurchaseLine> PurchaseLines
    {
      get { return _purchaseLines; }
      set { SetProperty(ref _purchaseLines, value); }
    }
    private IList<TORVALIXSignature> _signatures;
    public  IList<TORVALIXSignature> Signatures
    {
      get { return _signatures; }
      set { SetProperty(ref _signatures, value); }
    }

    /// <summary>
    /// IList comparison uses reference equality, so adding, removing or editing items in the same
    /// list leaves the composite clean, while two separately built lists with equal contents count
    /// as dirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedApplicationDataComposite>(original);
      return
      Applications != cast.Applications ||
      ApplicationLines != cast.ApplicationLines ||
      PurchaseOrders != cast.PurchaseOrders ||
      PurchaseLines != cast.PurchaseLines ||
      Signatures != cast.Signatures ||
      OtherwiseBecameDirty(cast);
    }
  }
}
