/*
 * A plain record for one line of a checklist copy. It repeats the template line's layout
 * (position, line and field types, option set, desired values, bounds, flags, unit and dependency
 * effect), but has no InheritDependenciesFromId and adds fields for the entered answer.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistCopyLine
	{
		public Nullable<Guid>                           SystemId;
		public Nullable<Guid>                    ChecklistCopyId;
		public int                                        LineNo;
		public ChecklistLineType                        LineType;
		public string                                   LineCode;
		public string                                Description;
		public ChecklistFieldType                      FieldType;
		public string                               OptionSetCode;
		/// <summary>
		/// The answer has a separate typed slot for text, number, date, date-time and option code,
		/// and the non-text slots are nullable, so an unanswered number or date stays null instead
		/// of zero.
		/// </summary>
		public string                                       Value;
		public Nullable<decimal>                      NumericValue;
		public Nullable<DateTime>                        DateValue;
		public Nullable<DateTime>                    DateTimeValue;
		public string                               OptionValueCode;
		public string                              DesiredValue;
		public Nullable<decimal>                     DesiredNumericValue;
		public Nullable<DateTime>                       DesiredDateValue;
		public Nullable<DateTime>                   DesiredDateTimeValue;
		/// <summary>
		/// Each bound is held both as text and as a nullable decimal, and nothing in this class
		/// keeps the two forms in agreement.
		/// </summary>
		public string                                      LowerValue;
		public Nullable<decimal>                         LowerNumericValue;
		public string                                      UpperValue;
		public Nullable<decimal>                         UpperNumericValue;
		public bool                                           Mandatory;
		public bool                                       PhotoMandatory;
		public string                                    UnitOfMeasure;
		public DependencyEffectType                   DependencyEffect;
	}
}
