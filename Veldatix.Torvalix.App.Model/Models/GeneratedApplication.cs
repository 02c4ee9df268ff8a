/*
 * Abstract base for an application record: identifiers, vendor and purchase order references, a
 * status, two flags and a creation time. Every setter goes through SetProperty, and CreatedOn is
 * first passed through DateTimeToLocal. BecameDirty compares all ten fields with an earlier copy
 * and, when none differ, defers to OtherwiseBecameDirty, which a subclass can override to add
 * checks.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedApplication : ModelBase
  {
    /// <summary>
    /// Nullable: in BecameDirty, null against null counts as unchanged, while null against a value
    /// counts as changed.
    /// </summary>
    private System.Nullable<System.Guid> _systemId;
    public  System.Nullable<System.Guid> SystemId
    {
      get { return _systemId; }
      set { SetProperty(ref _systemId, value); }
    }
    private System.Nullable<System.Guid> _projectId;
    public  System.Nullable<System.Guid> ProjectId
    {
      get { return _projectId; }
      set { SetProperty(ref _projectId, value); }
    }
    private System.String _no;
    public  System.String No
    {
      get { return _no; }
      set { SetProperty(ref _no, value); }
    }
    private ApplicationStatusType  _status;
    public  ApplicationStatusType  Status
    {
      get { return _status; }
      set { SetProperty(ref _status, value); }
    }
    private System.String _vendorNo;
    public  System.String VendorNo
    {
      get { return _vendorNo; }
      set { SetProperty(ref _vendorNo, value); }
    }
    private System.String _vendorName;
    public  System.String VendorName
    {
      get { return _vendorName; }
      set { SetProperty(ref _vendorName, value); }
    }
    private System.String _purchaseOrderNo;
    public  System.String PurchaseOrderNo
    {
      get { return _purchaseOrderNo; }
      set { SetProperty(ref _purchaseOrderNo, value); }
    }
    /// <summary>
    /// Non-nullable, so an unset flag reads false and compares equal to an explicit false.
    /// </summary>
    private System.Boolean _amountsOnly;
    public  System.Boolean AmountsOnly
    {
      get { return _amountsOnly; }
      set { SetProperty(ref _amountsOnly, value); }
    }
    private System.Boolean _extraReceiptsAllowed;
    public  System.Boolean ExtraReceiptsAllowed
    {
      get { return _extraReceiptsAllowed; }
      set { SetProperty(ref _extraReceiptsAllowed, value); }
    }
    
    /// <summary>
    /// Unlike the other fields, CreatedOn is a non-nullable DateTime, so an unset value is
    /// DateTime.MinValue rather than null.
    /// </summary>
    private System.DateTime _createdOn;
    public  System.DateTime CreatedOn
    {
      get => _createdOn;
      // The stored value is the converted one, so reading CreatedOn back can differ from what was
      // assigned, and BecameDirty compares the converted values.
      set => SetProperty(ref _createdOn, DateTimeToLocal(value));
    }
    
    /// <summary>
    /// Evaluates left to right and stops at the first difference. For example, a changed Status
    /// returns true without comparing the vendor fields or calling OtherwiseBecameDirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedApplication>(original);
      return
      SystemId != cast.SystemId ||
      ProjectId != cast.ProjectId ||
      No != cast.No ||
      Status != cast.Status ||
      VendorNo != cast.VendorNo ||
      VendorName != cast.VendorName ||
      PurchaseOrderNo != cast.PurchaseOrderNo ||
      AmountsOnly != cast.AmountsOnly ||
      ExtraReceiptsAllowed != cast.ExtraReceiptsAllowed ||
      CreatedOn != cast.CreatedOn ||
      OtherwiseBecameDirty(cast);
    }
  }
}
