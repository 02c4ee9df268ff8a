using System;
using Veldatix.Base.App.Model.BaseClasses;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistTemplateVersion.
	/// </summary>
	public abstract partial class GeneratedChecklistTemplateVersion : ModelBase
	{
        #region Private Members

        private Guid? _systemId;
        private String _checklistTemplateCode;
        /// <summary>
        /// Version starts at 0 and SignatureMandatory at false. The setter does no range or
        /// uniqueness check, so negative or repeated versions are not rejected here.
        /// </summary>
        private Int32 _version;
        private String _issueType;
        private Boolean _signatureMandatory;
		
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
		/// Gets or sets the ChecklistTemplateCode.
		/// </summary>
		public String ChecklistTemplateCode
		{
			get => _checklistTemplateCode;
            set => SetProperty(ref _checklistTemplateCode, value);
		}
		
		/// <summary>
		/// Gets or sets the Version.
		/// </summary>
		public Int32 Version
		{
			get => _version;
            set => SetProperty(ref _version, value);
		}
		
		/// <summary>
		/// Gets or sets the IssueType.
		/// </summary>
		public String IssueType
		{
			get => _issueType;
            set => SetProperty(ref _issueType, value);
		}
		
		/// <summary>
		/// Gets or sets the SignatureMandatory.
		/// </summary>
		public Boolean SignatureMandatory
		{
			get => _signatureMandatory;
            set => SetProperty(ref _signatureMandatory, value);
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
            var originalChecklistTemplateVersion = CastOrThrow<GeneratedChecklistTemplateVersion>(original);

            // A change to Version alone, for example from 3 to 4 with the same template code, is
            // enough to mark the instance dirty. OtherwiseBecameDirty runs only when all five
            // fields match.
            return SystemId != originalChecklistTemplateVersion.SystemId
                || ChecklistTemplateCode != originalChecklistTemplateVersion.ChecklistTemplateCode
                || Version != originalChecklistTemplateVersion.Version
                || IssueType != originalChecklistTemplateVersion.IssueType
                || SignatureMandatory != originalChecklistTemplateVersion.SignatureMandatory
                || OtherwiseBecameDirty((ModelBase)originalChecklistTemplateVersion);
        }
        #endregion
	}
}
