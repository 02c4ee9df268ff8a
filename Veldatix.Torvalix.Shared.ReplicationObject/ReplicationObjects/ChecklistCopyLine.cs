/*
 * Carries one checklist line: its kind and code, an entered value, a desired value and bounds,
 * plus flags for mandatory input and photo and a dependency effect.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ChecklistCopyLine
{
    public Guid? SystemId { get; set; }
    public Guid? ChecklistCopyId { get; set; }
    public Int32 LineNo { get; set; }
    public ChecklistLineType LineType { get; set; }
    public String LineCode { get; set; }
    public String Description { get; set; }
    /// <summary>
    /// Nothing in this class ties FieldType to which value slot below is filled; the caller decides
    /// which slot carries data.
    /// </summary>
    public ChecklistFieldType FieldType { get; set; }
    public String OptionSetCode { get; set; }
    public String Value { get; set; }
    public Decimal? NumericValue { get; set; }
    public DateTime? DateValue { get; set; }
    public DateTime? DateTimeValue { get; set; }
    public String OptionValueCode { get; set; }
    /// <summary>
    /// Desired values come in four forms matching the entered ones, while the bounds below exist
    /// only as text and number, with no date forms.
    /// </summary>
    public String DesiredValue { get; set; }
    public Decimal? DesiredNumericValue { get; set; }
    public DateTime? DesiredDateValue { get; set; }
    public DateTime? DesiredDateTimeValue { get; set; }
    public String LowerValue { get; set; }
    public Decimal? LowerNumericValue { get; set; }
    public String UpperValue { get; set; }
    public Decimal? UpperNumericValue { get; set; }
    public Boolean Mandatory { get; set; }
    public Boolean PhotoMandatory { get; set; }
    public String UnitOfMeasure { get; set; }
    /// <summary>
    /// Defaults to Empty when not set.
    /// </summary>
    public DependencyEffectType DependencyEffect { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
}
