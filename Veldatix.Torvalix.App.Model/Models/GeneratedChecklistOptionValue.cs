using System;
using Veldatix.Base.App.Model.BaseClasses;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistOptionValue.
	/// </summary>
	public abstract partial class GeneratedChecklistOptionValue : ModelBase
	{
        #region Private Members

        /// <summary>
        /// All three fields are strings that the setters store unchecked, and null is a valid
        /// stored value.
        /// </summary>
        private String _optionSetCode;
        private String _code;
        private String _description;
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the OptionSetCode.
		/// </summary>
		public String OptionSetCode
		{
			get => _optionSetCode;
            set => SetProperty(ref _optionSetCode, value);
		}
		
		/// <summary>
		/// Gets or sets the Code.
		/// </summary>
		public String Code
		{
			get => _code;
            set => SetProperty(ref _code, value);
		}
		
		/// <summary>
		/// Gets or sets the Description.
		/// </summary>
		public String Description
		{
			get => _description;
            set => SetProperty(ref _description, value);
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
            var originalChecklistOptionValue = CastOrThrow<GeneratedChecklistOptionValue>(original);

            // String != is ordinal and case-sensitive. Changing Code from "a" to "A" marks the
            // instance dirty, and null differs from any non-null string.
            return OptionSetCode != originalChecklistOptionValue.OptionSetCode
                || Code != originalChecklistOptionValue.Code
                || Description != originalChecklistOptionValue.Description
                || OtherwiseBecameDirty((ModelBase)originalChecklistOptionValue);
        }
        #endregion
	}
}
