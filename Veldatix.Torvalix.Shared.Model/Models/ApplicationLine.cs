/*
 * A plain record for one application line, tied to an application and a project by nullable Guids
 * and to a purchase line by an integer number.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ApplicationLine
    {
        public Nullable<Guid>	SystemId;
        public Nullable<Guid>	ProjectId;
        public Nullable<Guid>	ApplicationId;
		public int				PurchaseLineLineNo;
        public string			CostObject;
        public string			Description;
        /// <summary>
        /// Each quantity and amount is a nullable decimal, so any of them can be absent on its own.
        /// </summary>
        public Nullable<decimal> Quantity;
        public Nullable<decimal> QuantityToReceive;
        public Nullable<decimal> QuantityReceived;
        public Nullable<decimal> Amount;
        public Nullable<decimal> AmountToReceive;
        public Nullable<decimal> AmountReceived;
        public string			UnitOfMeasure;
        public bool				DirectReceipt;
    }
}
