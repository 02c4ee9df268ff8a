/*
 * A plain record for one line of a checklist template version. It holds the line's position, line
 * and field types, an option set, and desired values in text, decimal, date and date-time form. It
 * also holds lower and upper bounds, mandatory and photo flags, a unit and a dependency effect.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistTemplateVersionLine
	{
		public Nullable<Guid>                             SystemId;
		public Nullable<Guid>              ChecklistTemplateVersionId;
		public int                                           LineNo;
		public ChecklistLineType                           LineType;
		public string                                      LineCode;
		public string                                   Description;
		public ChecklistFieldType                         FieldType;
		public string                                  OptionSetCode;
		public string                                 DesiredValue;
		public Nullable<decimal>                        DesiredNumericValue;
		public Nullable<DateTime>                         DesiredDateValue;
		public Nullable<DateTime>                     DesiredDateTimeValue;
		public string                                         LowerValue;
		public Nullable<decimal>                            LowerNumericValue;
		public string                                         UpperValue;
		public Nullable<decimal>                            UpperNumericValue;
		public bool                                              Mandatory;
		public bool                                          PhotoMandatory;
		public string                                       UnitOfMeasure;
		public DependencyEffectType                      DependencyEffect;
		/// <summary>
		/// InheritDependenciesFromId is the only field here that ChecklistCopyLine lacks; the copy
		/// line instead adds the fields for the entered answer.
		/// </summary>
		public Nullable<Guid>                   InheritDependenciesFromId;
	}
}
