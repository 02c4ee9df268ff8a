using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistTemplateVersionLine.
	/// </summary>
	public abstract partial class GeneratedChecklistTemplateVersionLine : ModelBase
	{
        #region Private Members

        /// <summary>
        /// Value-type fields start at their defaults: LineNo at 0, both enums at their zero values,
        /// and Mandatory and PhotoMandatory at false. The nullable ids, numbers and dates start as
        /// null.
        /// </summary>
        private Guid? _systemId;
        private Guid? _checklistTemplateVersionId;
        private Int32 _lineNo;
        private ChecklistLineType _lineType;
        private String _lineCode;
        private String _description;
        private ChecklistFieldType _fieldType;
        private String _optionSetCode;
        /// <summary>
        /// The expected value exists both as text and as typed values. The setters store each one
        /// independently, so nothing here keeps DesiredValue and DesiredNumericValue in agreement.
        /// </summary>
        private String _desiredValue;
        private Decimal? _desiredNumericValue;
        private DateTime? _desiredDateValue;
        private DateTime? _desiredDateTimeValue;
        /// <summary>
        /// The lower and upper bounds are not checked against each other. A lower bound above the
        /// upper one is stored as given.
        /// </summary>
        private String _lowerValue;
        private Decimal? _lowerNumericValue;
        private String _upperValue;
        private Decimal? _upperNumericValue;
        private Boolean _mandatory;
        private Boolean _photoMandatory;
        private String _unitOfMeasure;
        private DependencyEffectType _dependencyEffect;
        private Guid? _inheritDependenciesFromId;
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the SystemId.
		/// </summary>
		public Guid? SystemId
		{
			get => _systemId;
            set => SetProperty(ref _systemId, value);
		}
		
		/// <summary>
		/// Gets or sets the ChecklistTemplateVersionId.
		/// </summary>
		public Guid? ChecklistTemplateVersionId
		{
			get => _checklistTemplateVersionId;
            set => SetProperty(ref _checklistTemplateVersionId, value);
		}
		
		/// <summary>
		/// Gets or sets the LineNo.
		/// </summary>
		public Int32 LineNo
		{
			get => _lineNo;
            set => SetProperty(ref _lineNo, value);
		}
		
		/// <summary>
		/// Gets or sets the LineType.
		/// </summary>
		public ChecklistLineType LineType
		{
			get => _lineType;
            set => SetProperty(ref _lineType, value);
		}
		
		/// <summary>
		/// Gets or sets the LineCode.
		/// </summary>
		public String LineCode
		{
			get => _lineCode;
            set => SetProperty(ref _lineCode, value);
		}
		
		/// <summary>
		/// Gets or sets the Description.
		/// </summary>
		public String Description
		{
			get => _description;
            set => SetProperty(ref _description, value);
		}
		
		/// <summary>
		/// Gets or sets the FieldType.
		/// </summary>
		public ChecklistFieldType FieldType
		{
			get => _fieldType;
            set => SetProperty(ref _fieldType, value);
		}
		
		/// <summary>
		/// Gets or sets the OptionSetCode.
		/// </summary>
		public String OptionSetCode
		{
			get => _optionSetCode;
            set => SetProperty(ref _optionSetCode, value);
		}
		
		/// <summary>
		/// Gets or sets the DesiredValue.
		/// </summary>
		public String DesiredValue
		{
			get => _desiredValue;
            set => SetProperty(ref _desiredValue, value);
		}
		
		/// <summary>
		/// Gets or sets the DesiredNumericValue.
		/// </summary>
		public Decimal? DesiredNumericValue
		{
			get => _desiredNumericValue;
            set => SetProperty(ref _desiredNumericValue, value);
		}
		
		/// <summary>
		/// Gets or sets the DesiredDateValue.
		/// </summary>
		public DateTime? DesiredDateValue
		{
			get => _desiredDateValue;
            // The field holds DateTimeToLocal of the value, so the getter may not return the
            // argument exactly. The time portion is not stripped.
            set => SetProperty(ref _desiredDateValue, DateTimeToLocal(value));
		}
		
		/// <summary>
		/// Gets or sets the DesiredDateTimeValue.
		/// </summary>
		public DateTime? DesiredDateTimeValue
		{
			get => _desiredDateTimeValue;
            // This uses the same normalization as DesiredDateValue, so both date fields reach
            // BecameDirty in the same form.
            set => SetProperty(ref _desiredDateTimeValue, DateTimeToLocal(value));
		}
		
		/// <summary>
		/// Gets or sets the LowerValue.
		/// </summary>
		public String LowerValue
		{
			get => _lowerValue;
            set => SetProperty(ref _lowerValue, value);
		}
		
		/// <summary>
		/// Gets or sets the LowerNumericValue.
		/// </summary>
		public Decimal? LowerNumericValue
		{
			get => _lowerNumericValue;
            set => SetProperty(ref _lowerNumericValue, value);
		}
		
		/// <summary>
		/// Gets or sets the UpperValue.
		/// </summary>
		public String UpperValue
		{
			get => _upperValue;
            set => SetProperty(ref _upperValue, value);
		}
		
		/// <summary>
		/// Gets or sets the UpperNumericValue.
		/// </summary>
		public Decimal? UpperNumericValue
		{
			get => _upperNumericValue;
            set => SetProperty(ref _upperNumericValue, value);
		}
		
		/// <summary>
		/// Gets or sets the Mandatory.
		/// </summary>
		public Boolean Mandatory
		{
			get => _mandatory;
            set => SetProperty(ref _mandatory, value);
		}
		
		/// <summary>
		/// Gets or sets the PhotoMandatory.
		/// </summary>
		public Boolean PhotoMandatory
		{
			get => _photoMandatory;
            set => SetProperty(ref _photoMandatory, value);
		}
		
		/// <summary>
		/// Gets or sets the UnitOfMeasure.
		/// </summary>
		public String UnitOfMeasure
		{
			get => _unitOfMeasure;
            set => SetProperty(ref _unitOfMeasure, value);
		}
		
		/// <summary>
		/// Gets or sets the DependencyEffect.
		/// </summary>
		public DependencyEffectType DependencyEffect
		{
			get => _dependencyEffect;
            set => SetProperty(ref _dependencyEffect, value);
		}
		
		/// <summary>
		/// Gets or sets the InheritDependenciesFromId.
		/// </summary>
		public Guid? InheritDependenciesFromId
		{
			get => _inheritDependenciesFromId;
            set => SetProperty(ref _inheritDependenciesFromId, value);
		}
		

		#endregion

        #region Public methods

        /// <summary>
        /// Determines whether this instance has been changed compared to the provided original.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <returns>
        ///     <c>true</c> if this instance became dirty; otherwise, <c>false</c>.
        /// </returns>
        public override bool BecameDirty(ModelBase original)
        {
            // The cast targets the generated base type, so a derived original is accepted.
            var originalChecklistTemplateVersionLine = CastOrThrow<GeneratedChecklistTemplateVersionLine>(original);

            // With 21 fields in the chain, the first difference ends evaluation, and
            // OtherwiseBecameDirty is reached only when all of them match. Decimals compare by
            // value, so a bound of 5.0 against 5.00 is not a change. Strings compare ordinally and
            // case-sensitively.
            return SystemId != originalChecklistTemplateVersionLine.SystemId
                || ChecklistTemplateVersionId != originalChecklistTemplateVersionLine.ChecklistTemplateVersionId
                || LineNo != originalChecklistTemplateVersionLine.LineNo
                || LineType != originalChecklistTemplateVersionLine.LineType
                || LineCode != originalChecklistTemplateVersionLine.LineCode
                || Description != originalChecklistTemplateVersionLine.Description
                || FieldType != originalChecklistTemplateVersionLine.FieldType
                || OptionSetCode != originalChecklistTemplateVersionLine.OptionSetCode
                || DesiredValue != originalChecklistTemplateVersionLine.DesiredValue
                || DesiredNumericValue != originalChecklistTemplateVersionLine.DesiredNumericValue
                || DesiredDateValue != originalChecklistTemplateVersionLine.DesiredDateValue
                || DesiredDateTimeValue != originalChecklistTemplateVersionLine.DesiredDateTimeValue
                || LowerValue != originalChecklistTemplateVersionLine.LowerValue
                || LowerNumericValue != originalChecklistTemplateVersionLine.LowerNumericValue
                || UpperValue != originalChecklistTemplateVersionLine.UpperValue
                || UpperNumericValue != originalChecklistTemplateVersionLine.UpperNumericValue
                || Mandatory != originalChecklistTemplateVersionLine.Mandatory
                || PhotoMandatory != originalChecklistTemplateVersionLine.PhotoMandatory
                || UnitOfMeasure != originalChecklistTemplateVersionLine.UnitOfMeasure
                || DependencyEffect != originalChecklistTemplateVersionLine.DependencyEffect
                || InheritDependenciesFromId != originalChecklistTemplateVersionLine.InheritDependenciesFromId
                || OtherwiseBecameDirty((ModelBase)originalChecklistTemplateVersionLine);
        }
        #endregion
	}
}
