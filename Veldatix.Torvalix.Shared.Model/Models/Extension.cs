/*
 * A plain extension record, tied by nullable Guids to a project, a house model and a main group,
 * group and subgroup, with a nullable sales price.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class Extension
    {
        public Nullable<Guid> SystemId;
        public Nullable<Guid> ProjectId;
        public Nullable<Guid> HouseModelId;
        public Nullable<Guid> MainGroupId;
        public Nullable<Guid> GroupId;
        public Nullable<Guid> SubGroupId;
        public string Code;
        public string Description;
		public Nullable<decimal>  SalesPriceIncl;
	}
}
