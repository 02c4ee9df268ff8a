/*
 * A bindable model of an order header: two optional Guid links, an order number, an order date, an
 * enum status, vendor number and name, and a purchase order number. The date setter passes its
 * value through DateTimeToLocal before SetProperty stores it. BecameDirty compares all eight
 * properties with a snapshot, returning true at the first difference and otherwise the result of
 * OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System;
    using Base.App.Model.BaseClasses;
    using Veldatix.Torvalix.Shared.Model.Enums;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: GetOrder.
    /// </summary>
    public abstract class GeneratedGetOrder : ModelBase
    {
        private Guid? _systemId;

        private Guid? _projectId;

        private string _no;

        /// <summary>
        /// Non-nullable, so an order always has a date, starting at the DateTime default until one
        /// is assigned.
        /// </summary>
        private DateTime _orderDate;

        /// <summary>
        /// Non-nullable enum, compared by underlying value in BecameDirty.
        /// </summary>
        private GetOrderStatusType _status;

        private string _vendorNo;

        private string _vendorName;

        private string _purchaseOrderNo;

        public Guid? SystemId
        {
            get => _systemId;
            set => SetProperty(ref _systemId, value);
        }
        
        public Guid? ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }
        
        public string No
        {
            get => _no;
            set => SetProperty(ref _no, value);
        }
        
        public DateTime OrderDate
        {
            get => _orderDate;
            // The stored date is the output of DateTimeToLocal, so the getter may return a
            // different value than the one assigned.
            set => SetProperty(ref _orderDate, DateTimeToLocal(value));
        }
        
        public GetOrderStatusType Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
        
        public string VendorNo
        {
            get => _vendorNo;
            set => SetProperty(ref _vendorNo, value);
        }
        
        public string VendorName
        {
            get => _vendorName;
            set => SetProperty(ref _vendorName, value);
        }
        
        public string PurchaseOrderNo
        {
            get => _purchaseOrderNo;
            set => SetProperty(ref _purchaseOrderNo, value);
        }
        
        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedGetOrder>(original);

            if(SystemId != model.SystemId) return true;
            if(ProjectId != model.ProjectId) return true;
            if(No != model.No) return true;
            // Equality on DateTime uses ticks alone, so a Kind-only difference is not reported as
            // a change.
            if(OrderDate != model.OrderDate) return true;
            if(Status != model.Status) return true;
            if(VendorNo != model.VendorNo) return true;
            if(VendorName != model.VendorName) return true;
            if(PurchaseOrderNo != model.PurchaseOrderNo) return true;
            // Reached only when the number, date, status, vendor and purchase order fields all
            // match.
            return OtherwiseBecameDirty(model);
        }
    }
}
