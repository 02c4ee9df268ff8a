using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A composite model of the persistently stored ChecklistTemplateVersion.
	/// </summary>
	public abstract partial class GeneratedChecklistTemplateVersionComposite : ModelBase
	{
        #region Private Members

        private ChecklistTemplateVersion _checklistTemplateVersion;
        /// <summary>
        /// The list is held by reference. Adding or removing lines through it does not pass through
        /// SetProperty.
        /// </summary>
        private IList<ChecklistTemplateVersionLine> _checklistTemplateVersionLines;
		#endregion
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the ChecklistTemplateVersion.
		/// </summary>
		public ChecklistTemplateVersion ChecklistTemplateVersion
		{
			get => _checklistTemplateVersion;
            set => SetProperty(ref _checklistTemplateVersion, value);
		}
		
		/// <summary>
		/// Gets or sets the ChecklistTemplateVersionLines.
		/// </summary>
		public IList<ChecklistTemplateVersionLine> ChecklistTemplateVersionLines
		{
			get => _checklistTemplateVersionLines;
            set => SetProperty(ref _checklistTemplateVersionLines, value);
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
            var originalChecklistTemplateVersion = CastOrThrow<GeneratedChecklistTemplateVersionComposite>(original);

            // Operands of interface type IList<T> always compare by reference. Adding a line to
            // the same list is not detected here, while assigning a new list with identical lines
            // marks the instance dirty.
            return ChecklistTemplateVersion != originalChecklistTemplateVersion.ChecklistTemplateVersion
                || ChecklistTemplateVersionLines != originalChecklistTemplateVersion.ChecklistTemplateVersionLines
                || OtherwiseBecameDirty((ModelBase)originalChecklistTemplateVersion);
        }
        #endregion
	}
}
