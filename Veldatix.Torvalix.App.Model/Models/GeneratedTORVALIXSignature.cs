/*
 * Holds a signature string tied to a parent record by ParentId. It treats the model as changed
 * when either value differs from the snapshot's.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedTORVALIXSignature : ModelBase
    {
        #region Public Properties

        private Guid? _parentId;
        public Guid? ParentId
        {
            get { return _parentId; }
            set { SetProperty(ref _parentId, value); }
        }

        private string _signature;
        public string Signature
        {
            get { return _signature; }
            set { SetProperty(ref _signature, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedTORVALIXSignature>(original);
            if (ParentId != cast.ParentId) return true;
            // The signature is compared as a whole string by ordinal value, so any single
            // differing character marks the model dirty.
            if (Signature != cast.Signature) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
