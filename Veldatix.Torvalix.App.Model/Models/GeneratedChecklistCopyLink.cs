using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
	/// <summary>
	/// A model of the persistently stored ChecklistCopyLink.
	/// </summary>
	public abstract partial class GeneratedChecklistCopyLink : ModelBase
	{
        #region Private Members

        /// <summary>
        /// The enum field is not nullable, so a new instance holds its zero value, and that cannot
        /// be told apart from one set on purpose. The ids start as null.
        /// </summary>
        private Guid? _systemId;
        private Guid? _checklistCopyId;
        private LinkedToType _linkedToType;
        private Guid? _linkedToId;
		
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
		/// Gets or sets the ChecklistCopyId.
		/// </summary>
		public Guid? ChecklistCopyId
		{
			get => _checklistCopyId;
            set => SetProperty(ref _checklistCopyId, value);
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
            // The cast targets the generated base type, so a derived original is accepted.
            var originalChecklistCopyLink = CastOrThrow<GeneratedChecklistCopyLink>(original);

            // OtherwiseBecameDirty is evaluated last, and only when all four fields match, because
            // the || chain short-circuits.
            return SystemId != originalChecklistCopyLink.SystemId
                || ChecklistCopyId != originalChecklistCopyLink.ChecklistCopyId
                || LinkedToType != originalChecklistCopyLink.LinkedToType
                || LinkedToId != originalChecklistCopyLink.LinkedToId
                || OtherwiseBecameDirty((ModelBase)originalChecklistCopyLink);
        }
        #endregion
	}
}
