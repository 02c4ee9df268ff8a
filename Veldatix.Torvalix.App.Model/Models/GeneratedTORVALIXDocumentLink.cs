/*
 * Attaches a document, by DocumentId, to a target named by a LinkedToType and LinkedToId pair. It
 * reports a change when any of these three differs from the snapshot, falling back to
 * OtherwiseBecameDirty otherwise.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedTORVALIXDocumentLink : ModelBase
    {
        #region Public Properties

        private Guid? _documentId;
        public Guid? DocumentId
        {
            get { return _documentId; }
            set { SetProperty(ref _documentId, value); }
        }

        private LinkedToType _linkedToType;
        public LinkedToType LinkedToType
        {
            get { return _linkedToType; }
            set { SetProperty(ref _linkedToType, value); }
        }

        /// <summary>
        /// LinkedToId is nullable, so a link with no target id (null) differs from one pointing at
        /// Guid.Empty when BecameDirty compares them.
        /// </summary>
        private Guid? _linkedToId;
        public Guid? LinkedToId
        {
            get { return _linkedToId; }
            set { SetProperty(ref _linkedToId, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedTORVALIXDocumentLink>(original);
            if (DocumentId != cast.DocumentId) return true;
            if (LinkedToType != cast.LinkedToType) return true;
            if (LinkedToId != cast.LinkedToId) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
