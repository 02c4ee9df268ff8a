/*
 * A plain record of one plot in a project. It holds the plot number, block, address fields, a
 * house model reference, the maintenance and renovation phase and status, and names and email
 * addresses for up to two buyers.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class Plot
    {
        public Nullable<Guid>							SystemId;
        public Nullable<Guid>							ProjectId;
		public string									No;
		public MaintenanceAndRenovationPhaseType        MaintenanceAndRenovationPhase;
		public MaintenanceAndRenovationStatusType       MaintenanceAndRenovationStatus;
        public Nullable<Guid>							HouseModelId;
		public string									BlockNo;
		public string									Address;
        public string									PostCode;
        public string									City;
        public string									BuyerName;
        public string									BuyerEmail;
        public string									SecondBuyerName;
        public string									SecondBuyerEmail;
    }
}
