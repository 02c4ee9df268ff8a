/*
 * Abstract base for one line of an application. It holds the owning ids, the number of the
 * purchase line it refers to, descriptive text, and paired quantity and amount figures in total,
 * to-receive and received forms. Every setter goes through SetProperty. BecameDirty compares all
 * fourteen fields with an earlier copy and, when none differ, defers to OtherwiseBecameDirty.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Torvalix.App.Model.Models
{
  public abstract class GeneratedApplicationLine : ModelBase
  {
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
    /// <summary>
    /// A plain nullable id; the line holds no Application object, so matching a line to its
    /// application means comparing this id.
    /// </summary>
    private System.Nullable<System.Guid> _applicationId;
    public  System.Nullable<System.Guid> ApplicationId
    {
      get { return _applicationId; }
      set { SetProperty(ref _applicationId, value); }
    }
    /// <summary>
    /// Non-nullable int, so an unset line number reads 0 and cannot be told apart from an explicit
    /// 0.
    /// </summary>
    private System.Int32 _purchaseLineLineNo;
    public  System.Int32 PurchaseLineLineNo
    {
      get { return _purchaseLineLineNo; }
      set { SetProperty(ref _purchaseLineLineNo, value); }
    }
    private System.String _costObject;
    public  System.String CostObject
    {
      get { return _costObject; }
      set { SetProperty(ref _costObject, value); }
    }
    private System.String _description;
    public  System.String Description
    {
      get { return _description; }
      set { SetProperty(ref _description, value); }
    }
    /// <summary>
    /// Nullable decimal: null and 0 are different values, so changing Quantity from null to 0 marks
    /// the line dirty.
    /// </summary>
    private System.Nullable<System.Decimal> _quantity;
    public  System.Nullable<System.Decimal> Quantity
    {
      get { return _quantity; }
      set { SetProperty(ref _quantity, value); }
    }
    /// <summary>
    /// Kept separately from Quantity and QuantityReceived; nothing here derives one from the others
    /// or checks that they add up.
    /// </summary>
    private System.Nullable<System.Decimal> _quantityToReceive;
    public  System.Nullable<System.Decimal> QuantityToReceive
    {
      get { return _quantityToReceive; }
      set { SetProperty(ref _quantityToReceive, value); }
    }
    private System.Nullable<System.Decimal> _quantityReceived;
    public  System.Nullable<System.Decimal> QuantityReceived
    {
      get { return _quantityReceived; }
      set { SetProperty(ref _quantityReceived, value); }
    }
    /// <summary>
    /// Decimal equality ignores trailing zeros, so an Amount of 5.0 against 5.00 compares equal and
    /// does not mark the line dirty.
    /// </summary>
    private System.Nullable<System.Decimal> _amount;
    public  System.Nullable<System.Decimal> Amount
    {
      get { return _amount; }
      set { SetProperty(ref _amount, value); }
    }
    private System.Nullable<System.Decimal> _amountToReceive;
    public  System.Nullable<System.Decimal> AmountToReceive
    {
      get { return _amountToReceive; }
      set { SetProperty(ref _amountToReceive, value); }
    }
    private System.Nullable<System.Decimal> _amountReceived;
    public  System.Nullable<System.Decimal> AmountReceived
    {
      get { return _amountReceived; }
      set { SetProperty(ref _amountReceived, value); }
    }
    /// <summary>
    /// Compared with string ==, which is ordinal and case-sensitive, so "PCS" against "pcs" counts
    /// as a change.
    /// </summary>
    private System.String _unitOfMeasure;
    public  System.String UnitOfMeasure
    {
      get { return _unitOfMeasure; }
      set { SetProperty(ref _unitOfMeasure, value); }
    }
    /// <summary>
    /// Non-nullable, so an unset value reads false and compares equal to an explicit false.
    /// </summary>
    private System.Boolean _directReceipt;
    public  System.Boolean DirectReceipt
    {
      get { return _directReceipt; }
      set { SetProperty(ref _directReceipt, value); }
    }

    /// <summary>
    /// Evaluates left to right and stops at the first difference. For example, a changed SystemId
    /// returns true without reading any later field or calling OtherwiseBecameDirty.
    /// </summary>
    public override bool BecameDirty(ModelBase original)
    {
      var cast = CastOrThrow<GeneratedApplicationLine>(original);
      return
      SystemId != cast.SystemId ||
      ProjectId != cast.ProjectId ||
      ApplicationId != cast.ApplicationId ||
      PurchaseLineLineNo != cast.PurchaseLineLineNo ||
      CostObject != cast.CostObject ||
      Description != cast.Description ||
      Quantity != cast.Quantity ||
      QuantityToReceive != cast.QuantityToReceive ||
      QuantityReceived != cast.QuantityReceived ||
      Amount != cast.Amount ||
      AmountToReceive != cast.AmountToReceive ||
      AmountReceived != cast.AmountReceived ||
      UnitOfMeasure != cast.UnitOfMeasure ||
      DirectReceipt != cast.DirectReceipt ||
      OtherwiseBecameDirty(cast);
    }
  }
}
