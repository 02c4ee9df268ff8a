/*
 * An extra quantity or amount against an application line, with its own description and unit.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ExtraReceipt
	{
		public Nullable<Guid>    ProjectId;
		public Nullable<Guid>    ApplicationLineId;
		public string					Description;
		public Nullable<decimal>      Quantity;
		public Nullable<decimal>        Amount;
		public string            UnitOfMeasure;
	}
}
