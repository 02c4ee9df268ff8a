using System;
using Veldatix.Base.App.Model.BaseClasses;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistCopyLineDependency.
	/// </summary>
	public abstract partial class GeneratedChecklistCopyLineDependency : ModelBase
	{
        #region Private Members

        /// <summary>
        /// Abstract and partial, so only a derived type can be created and other declarations of
        /// the class may add members. Nullable ids start as null, LineNo starts at 0 and
        /// IgnoreOthers at false until set.
        /// </summary>
        private Guid? _systemId;
        private Guid? _checklistCopyLineId;
        private Int32 _lineNo;
        private Guid? _dependingOnId;
        /// <summary>
        /// The two numeric conditions are stored independently. Nothing here requires the first to
        /// be below the second, or either to be set.
        /// </summary>
        private Decimal? _dependencyConditionNumeric1;
        private Decimal? _dependencyConditionNumeric2;
        private DateTime? _dependencyConditionDate1;
        private DateTime? _dependencyConditionDate2;
        private DateTime? _dependencyConditionDateTime1;
        private DateTime? _dependencyConditionDateTime2;
        private String _dependencyConditionOperator;
        private String _optionValueCode;
        private Boolean _ignoreOthers;
		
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
		/// Gets or sets the ChecklistCopyLineId.
		/// </summary>
		public Guid? ChecklistCopyLineId
		{
			get => _checklistCopyLineId;
            set => SetProperty(ref _checklistCopyLineId, value);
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
		/// Gets or sets the DependingOnId.
		/// </summary>
		public Guid? DependingOnId
		{
			get => _dependingOnId;
            set => SetProperty(ref _dependingOnId, value);
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionNumeric1.
		/// </summary>
		public Decimal? DependencyConditionNumeric1
		{
			get => _dependencyConditionNumeric1;
            set => SetProperty(ref _dependencyConditionNumeric1, value);
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionNumeric2.
		/// </summary>
		public Decimal? DependencyConditionNumeric2
		{
			get => _dependencyConditionNumeric2;
            set => SetProperty(ref _dependencyConditionNumeric2, value);
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionDate1.
		/// </summary>
		public DateTime? DependencyConditionDate1
		{
			get => _dependencyConditionDate1;
            // The field holds the result of DateTimeToLocal rather than the argument, so the
            // getter may not return exactly what was assigned. The time portion is kept; nothing
            // here reduces it to a date.
            set => SetProperty(ref _dependencyConditionDate1, DateTimeToLocal(value));
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionDate2.
		/// </summary>
		public DateTime? DependencyConditionDate2
		{
			get => _dependencyConditionDate2;
            set => SetProperty(ref _dependencyConditionDate2, DateTimeToLocal(value));
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionDateTime1.
		/// </summary>
		public DateTime? DependencyConditionDateTime1
		{
			get => _dependencyConditionDateTime1;
            set => SetProperty(ref _dependencyConditionDateTime1, DateTimeToLocal(value));
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionDateTime2.
		/// </summary>
		public DateTime? DependencyConditionDateTime2
		{
			get => _dependencyConditionDateTime2;
            set => SetProperty(ref _dependencyConditionDateTime2, DateTimeToLocal(value));
		}
		
		/// <summary>
		/// Gets or sets the DependencyConditionOperator.
		/// </summary>
		public String DependencyConditionOperator
		{
			get => _dependencyConditionOperator;
            // The operator is free text, and this setter does not validate it.
            set => SetProperty(ref _dependencyConditionOperator, value);
		}
		
		/// <summary>
		/// Gets or sets the OptionValueCode.
		/// </summary>
		public String OptionValueCode
		{
			get => _optionValueCode;
            set => SetProperty(ref _optionValueCode, value);
		}
		
		/// <summary>
		/// Gets or sets the IgnoreOthers.
		/// </summary>
		public Boolean IgnoreOthers
		{
			get => _ignoreOthers;
            set => SetProperty(ref _ignoreOthers, value);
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
            // The cast targets the generated base type, so any derived instance is accepted as the
            // original.
            var originalChecklistCopyLineDependency = CastOrThrow<GeneratedChecklistCopyLineDependency>(original);

            // Decimal comparison ignores scale, so 1.0 against 1.00 is not a change. DateTime
            // comparison uses ticks only and ignores Kind, which is why both sides go through the
            // same setter normalization. Because the chain short-circuits, OtherwiseBecameDirty
            // runs only when every listed field matches.
            return SystemId != originalChecklistCopyLineDependency.SystemId
                || ChecklistCopyLineId != originalChecklistCopyLineDependency.ChecklistCopyLineId
                || LineNo != originalChecklistCopyLineDependency.LineNo
                || DependingOnId != originalChecklistCopyLineDependency.DependingOnId
                || DependencyConditionNumeric1 != originalChecklistCopyLineDependency.DependencyConditionNumeric1
                || DependencyConditionNumeric2 != originalChecklistCopyLineDependency.DependencyConditionNumeric2
                || DependencyConditionDate1 != originalChecklistCopyLineDependency.DependencyConditionDate1
                || DependencyConditionDate2 != originalChecklistCopyLineDependency.DependencyConditionDate2
                || DependencyConditionDateTime1 != originalChecklistCopyLineDependency.DependencyConditionDateTime1
                || DependencyConditionDateTime2 != originalChecklistCopyLineDependency.DependencyConditionDateTime2
                || DependencyConditionOperator != originalChecklistCopyLineDependency.DependencyConditionOperator
                || OptionValueCode != originalChecklistCopyLineDependency.OptionValueCode
                || IgnoreOthers != originalChecklistCopyLineDependency.IgnoreOthers
                || OtherwiseBecameDirty((ModelBase)originalChecklistCopyLineDependency);
        }
        #endregion
	}
}
