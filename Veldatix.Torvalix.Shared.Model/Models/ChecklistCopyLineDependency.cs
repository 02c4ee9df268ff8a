/*
 * A plain record of one dependency of a checklist copy line. It holds a DependingOnId reference,
 * two condition slots each for numeric, date and date-time values, an operator string, an option
 * value code and a flag.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistCopyLineDependency
	{
		public Nullable<Guid>                    SystemId;
		public Nullable<Guid>         ChecklistCopyLineId;
		public int                                  LineNo;
		public Nullable<Guid>                 DependingOnId;
		public Nullable<decimal>       DependencyConditionNumeric1;
		public Nullable<decimal>       DependencyConditionNumeric2;
		public Nullable<DateTime>         DependencyConditionDate1;
		public Nullable<DateTime>         DependencyConditionDate2;
		public Nullable<DateTime>     DependencyConditionDateTime1;
		public Nullable<DateTime>     DependencyConditionDateTime2;
		/// <summary>
		/// The operator is a free string rather than an enum, so this class accepts any value.
		/// </summary>
		public string               DependencyConditionOperator;
		public string                         OptionValueCode;
		public bool                             IgnoreOthers;
    }
}
