/*
 * Holds one line of a checklist copy: its position and code, its line and field types, the entered
 * answer, the desired value, lower and upper bounds, and flags for mandatory input and photos. The
 * entered value, the desired value and the bounds each have separate string, decimal and date
 * fields, and this class does not keep them in step with each other. All date setters pass through
 * DateTimeToLocal before SetProperty. BecameDirty compares every field against a snapshot and then
 * OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedChecklistCopyLine : Veldatix.Base.App.Model.BaseClasses.ModelBase
    {
        private System.Nullable<System.Guid> _systemId;
        public System.Nullable<System.Guid> SystemId { get { return _systemId; } set { SetProperty(ref _systemId, value, nameof(SystemId)); } }
        private System.Nullable<System.Guid> _checklistCopyId;
        public System.Nullable<System.Guid> ChecklistCopyId { get { return _checklistCopyId; } set { SetProperty(ref _checklistCopyId, value, nameof(ChecklistCopyId)); } }
        private int _lineNo;
        public int LineNo { get { return _lineNo; } set { SetProperty(ref _lineNo, value, nameof(LineNo)); } }
        private Veldatix.Torvalix.Shared.Model.Enums.ChecklistLineType _lineType;
        public Veldatix.Torvalix.Shared.Model.Enums.ChecklistLineType LineType { get { return _lineType; } set { SetProperty(ref _lineType, value, nameof(LineType)); } }
        private string _lineCode;
        public string LineCode { get { return _lineCode; } set { SetProperty(ref _lineCode, value, nameof(LineCode)); } }
        private string _description;
        public string Description { get { return _description; } set { SetProperty(ref _description, value, nameof(Description)); } }
        private Veldatix.Torvalix.Shared.Model.Enums.ChecklistFieldType _fieldType;
        public Veldatix.Torvalix.Shared.Model.Enums.ChecklistFieldType FieldType { get { return _fieldType; } set { SetProperty(ref _fieldType, value, nameof(FieldType)); } }
        private string _optionSetCode;
        public string OptionSetCode { get { return _optionSetCode; } set { SetProperty(ref _optionSetCode, value, nameof(OptionSetCode)); } }
        /// <summary>
        /// Value, NumericValue, DateValue, DateTimeValue and OptionValueCode are independent
        /// fields. Setting one leaves the others as they are, so more than one can hold data at the
        /// same time.
        /// </summary>
        private string _value;
        public string Value { get { return _value; } set { SetProperty(ref _value, value, nameof(Value)); } }
        private System.Nullable<decimal> _numericValue;
        /// <summary>
        /// Decimal equality is by numeric value, so changing 1.0 to 1.00 is not seen as a change by
        /// BecameDirty, even though the scale differs.
        /// </summary>
        public System.Nullable<decimal> NumericValue { get { return _numericValue; } set { SetProperty(ref _numericValue, value, nameof(NumericValue)); } }
        private System.Nullable<System.DateTime> _dateValue;
        /// <summary>
        /// Both date answers are stored as the result of DateTimeToLocal, so a snapshot taken from
        /// a copy set through these setters compares like with like.
        /// </summary>
        public System.Nullable<System.DateTime> DateValue { get { return _dateValue; } set { SetProperty(ref _dateValue, DateTimeToLocal(value), nameof(DateValue)); } }
        private System.Nullable<System.DateTime> _dateTimeValue;
        public System.Nullable<System.DateTime> DateTimeValue { get { return _dateTimeValue; } set { SetProperty(ref _dateTimeValue, DateTimeToLocal(value), nameof(DateTimeValue)); } }
        private string _optionValueCode;
        public string OptionValueCode { get { return _optionValueCode; } set { SetProperty(ref _optionValueCode, value, nameof(OptionValueCode)); } }
        /// <summary>
        /// The desired target repeats the same string, decimal, date and date-time split as the
        /// entered answer, and each part is compared on its own.
        /// </summary>
        private string _desiredValue;
        public string DesiredValue { get { return _desiredValue; } set { SetProperty(ref _desiredValue, value, nameof(DesiredValue)); } }
        private System.Nullable<decimal> _desiredNumericValue;
        public System.Nullable<decimal> DesiredNumericValue { get { return _desiredNumericValue; } set { SetProperty(ref _desiredNumericValue, value, nameof(DesiredNumericValue)); } }
        private System.Nullable<System.DateTime> _desiredDateValue;
        public System.Nullable<System.DateTime> DesiredDateValue { get { return _desiredDateValue; } set { SetProperty(ref _desiredDateValue, DateTimeToLocal(value), nameof(DesiredDateValue)); } }
        private System.Nullable<System.DateTime> _desiredDateTimeValue;
        public System.Nullable<System.DateTime> DesiredDateTimeValue { get { return _desiredDateTimeValue; } set { SetProperty(ref _desiredDateTimeValue, DateTimeToLocal(value), nameof(DesiredDateTimeValue)); } }
        /// <summary>
        /// The bounds exist as string and decimal pairs only, with no date form. A null decimal
        /// bound against a set one counts as a change.
        /// </summary>
        private string _lowerValue;
        public string LowerValue { get { return _lowerValue; } set { SetProperty(ref _lowerValue, value, nameof(LowerValue)); } }
        private System.Nullable<decimal> _lowerNumericValue;
        public System.Nullable<decimal> LowerNumericValue { get { return _lowerNumericValue; } set { SetProperty(ref _lowerNumericValue, value, nameof(LowerNumericValue)); } }
        private string _upperValue;
        public string UpperValue { get { return _upperValue; } set { SetProperty(ref _upperValue, value, nameof(UpperValue)); } }
        private System.Nullable<decimal> _upperNumericValue;
        public System.Nullable<decimal> UpperNumericValue { get { return _upperNumericValue; } set { SetProperty(ref _upperNumericValue, value, nameof(UpperNumericValue)); } }
        /// <summary>
        /// Mandatory and PhotoMandatory are plain booleans with a default of false, so a new
        /// instance starts with neither required.
        /// </summary>
        private bool _mandatory;
        public bool Mandatory { get { return _mandatory; } set { SetProperty(ref _mandatory, value, nameof(Mandatory)); } }
        private bool _photoMandatory;
        public bool PhotoMandatory { get { return _photoMandatory; } set { SetProperty(ref _photoMandatory, value, nameof(PhotoMandatory)); } }
        private string _unitOfMeasure;
        public string UnitOfMeasure { get { return _unitOfMeasure; } set { SetProperty(ref _unitOfMeasure, value, nameof(UnitOfMeasure)); } }
        private Veldatix.Torvalix.Shared.Model.Enums.DependencyEffectType _dependencyEffect;
        public Veldatix.Torvalix.Shared.Model.Enums.DependencyEffectType DependencyEffect { get { return _dependencyEffect; } set { SetProperty(ref _dependencyEffect, value, nameof(DependencyEffect)); } }

        /// <summary>
        /// Reports whether any of the twenty-five fields differs from the original, and otherwise
        /// whatever OtherwiseBecameDirty returns.
        /// </summary>
        public override bool BecameDirty(Veldatix.Base.App.Model.BaseClasses.ModelBase original)
        {
            // The cast must succeed before any field is read. An original of another ModelBase
            // type never reaches the comparisons.
            var castedOriginal = CastOrThrow<GeneratedChecklistCopyLine>(original);

            // The comparisons run in declaration order and stop at the first difference. If only
            // DependencyEffect changed, all the earlier fields are compared first, and
            // OtherwiseBecameDirty is still skipped. Enum fields compare by their underlying
            // value.
            return SystemId != castedOriginal.SystemId
                || ChecklistCopyId != castedOriginal.ChecklistCopyId
                || LineNo != castedOriginal.LineNo
                || LineType != castedOriginal.LineType
                || LineCode != castedOriginal.LineCode
                || Description != castedOriginal.Description
                || FieldType != castedOriginal.FieldType
                || OptionSetCode != castedOriginal.OptionSetCode
                || Value != castedOriginal.Value
                || NumericValue != castedOriginal.NumericValue
                || DateValue != castedOriginal.DateValue
                || DateTimeValue != castedOriginal.DateTimeValue
                || OptionValueCode != castedOriginal.OptionValueCode
                || DesiredValue != castedOriginal.DesiredValue
                || DesiredNumericValue != castedOriginal.DesiredNumericValue
                || DesiredDateValue != castedOriginal.DesiredDateValue
                || DesiredDateTimeValue != castedOriginal.DesiredDateTimeValue
                || LowerValue != castedOriginal.LowerValue
                || LowerNumericValue != castedOriginal.LowerNumericValue
                || UpperValue != castedOriginal.UpperValue
                || UpperNumericValue != castedOriginal.UpperNumericValue
                || Mandatory != castedOriginal.Mandatory
                || PhotoMandatory != castedOriginal.PhotoMandatory
                || UnitOfMeasure != castedOriginal.UnitOfMeasure
                || DependencyEffect != castedOriginal.DependencyEffect
                || OtherwiseBecameDirty(castedOriginal);
        }

    }
}
