using System;
using Veldatix.Base.App.Model.BaseClasses;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A composite model of the persistently stored ChecklistCopyLink.
	/// </summary>
	public abstract partial class GeneratedChecklistCopyLinkComposite : ModelBase
	{
        #region Private Members

        /// <summary>
        /// The copy number and the nested composite are set independently, and nothing here keeps
        /// them consistent with each other.
        /// </summary>
        private Guid? _systemId;
        private String _checklistCopyNo;
        private ChecklistCopyComposite _checklistCopyComposite;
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
		/// Gets or sets the ChecklistCopyNo.
		/// </summary>
		public String ChecklistCopyNo
		{
			get => _checklistCopyNo;
            set => SetProperty(ref _checklistCopyNo, value);
		}
		
		/// <summary>
		/// Gets or sets the ChecklistCopyComposite.
		/// </summary>
		public ChecklistCopyComposite ChecklistCopyComposite
		{
			get => _checklistCopyComposite;
            set => SetProperty(ref _checklistCopyComposite, value);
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
            var originalChecklistCopyLink = CastOrThrow<GeneratedChecklistCopyLinkComposite>(original);

            // ChecklistCopyComposite is compared with !=, which compares references unless that
            // type defines its own operator. Assigning an equal but distinct instance therefore
            // marks this instance dirty.
            return SystemId != originalChecklistCopyLink.SystemId
                || ChecklistCopyNo != originalChecklistCopyLink.ChecklistCopyNo
                || ChecklistCopyComposite != originalChecklistCopyLink.ChecklistCopyComposite
                || OtherwiseBecameDirty((ModelBase)originalChecklistCopyLink);
        }
        #endregion
	}
}
