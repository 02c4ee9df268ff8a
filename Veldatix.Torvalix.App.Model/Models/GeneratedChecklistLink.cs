using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistLink.
	/// </summary>
	public abstract partial class GeneratedChecklistLink : ModelBase
	{
        #region Private Members

        /// <summary>
        /// This model has no SystemId, so the dirty check rests on the checklist id, link type and
        /// linked id alone. LinkedToType starts at the enum's zero value.
        /// </summary>
        private Guid? _checklistId;
        private LinkedToType _linkedToType;
        private Guid? _linkedToId;
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the ChecklistId.
		/// </summary>
		public Guid? ChecklistId
		{
			get => _checklistId;
            set => SetProperty(ref _checklistId, value);
		}
		
		/// <summary>
		/// Gets or sets the LinkedToType.
		/// </summary>
		public LinkedToType LinkedToType
		{
			get => _linkedToType;
            set => SetProperty(ref _linkedToType, value);
		}
		
		/// <summary>
		/// Gets or sets the LinkedToId.
		/// </summary>
		public Guid? LinkedToId
		{
			get => _linkedToId;
            set => SetProperty(ref _linkedToId, value);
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
            var originalChecklistLink = CastOrThrow<GeneratedChecklistLink>(original);

            // A difference in any of the three fields returns true before OtherwiseBecameDirty is
            // called.
            return ChecklistId != originalChecklistLink.ChecklistId
                || LinkedToType != originalChecklistLink.LinkedToType
                || LinkedToId != originalChecklistLink.LinkedToId
                || OtherwiseBecameDirty((ModelBase)originalChecklistLink);
        }
        #endregion
	}
}
