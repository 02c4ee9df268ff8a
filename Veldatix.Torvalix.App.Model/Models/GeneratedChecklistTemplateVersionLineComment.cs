using System;
using Veldatix.Base.App.Model.BaseClasses;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistTemplateVersionLineComment.
	/// </summary>
	public abstract partial class GeneratedChecklistTemplateVersionLineComment : ModelBase
	{
        #region Private Members

        /// <summary>
        /// This model has no id of its own, so the dirty check rests on the line id and the comment
        /// text alone.
        /// </summary>
        private Guid? _checklistTemplateVersionLineId;
        private String _comment;
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the ChecklistTemplateVersionLineId.
		/// </summary>
		public Guid? ChecklistTemplateVersionLineId
		{
			get => _checklistTemplateVersionLineId;
            set => SetProperty(ref _checklistTemplateVersionLineId, value);
		}
		
		/// <summary>
		/// Gets or sets the Comment.
		/// </summary>
		public String Comment
		{
			get => _comment;
            set => SetProperty(ref _comment, value);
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
            var originalChecklistTemplateVersionLineComment = CastOrThrow<GeneratedChecklistTemplateVersionLineComment>(original);

            // String comparison is exact. Any edit to Comment, even a change of letter case or
            // trailing whitespace, marks the instance dirty.
            return ChecklistTemplateVersionLineId != originalChecklistTemplateVersionLineComment.ChecklistTemplateVersionLineId
                || Comment != originalChecklistTemplateVersionLineComment.Comment
                || OtherwiseBecameDirty((ModelBase)originalChecklistTemplateVersionLineComment);
        }
        #endregion
	}
}
