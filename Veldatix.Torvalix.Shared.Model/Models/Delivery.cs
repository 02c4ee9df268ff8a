/*
 * A plain record of one delivery for a plot, with a planned date, a final-delivery flag and
 * nullable identifiers for up to two buyer signatures.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class Delivery
    {
        public Nullable<Guid>	SystemId;
        public Nullable<Guid>	ProjectId;
        public Nullable<Guid>	PlotId;
		public string			No;
        public string			Description;
        public DateTime			PlannedDeliveryDate;
        public Nullable<Guid>	BuyerSignatureId;
        public Nullable<Guid>	SecondBuyerSignatureId;
        public bool				FinalDelivery;
    }
}
