/*
 * Models a signature blob attached to a parent by Guid. BecameDirty compares ParentId and BlobIdx
 * to the original before deferring to OtherwiseBecameDirty.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using SQLite;
using System;

namespace Veldatix.Base.App.Model.Models
{
    public class Signature : ModelBase, IBlobContaining
    {
        #region IBlobContaining properties

        /// <summary>
        /// Strong entities use their id-component as parentId (eg ServicePicture.Id instead of ServicePicture.ServiceId + ServicePicture.PictureNo)
        /// </summary>
        public Guid? ParentId { get => _parentId; set => SetProperty(ref _parentId, value); }
        public int? BlobIdx { get => _blobIdx; set => SetProperty(ref _blobIdx, value); }
        #endregion

        private Guid? _parentId;
        private int? _blobIdx;

        public override bool BecameDirty(ModelBase original)
        {
            Signature signature = CastOrThrow<Signature>(original);
            return ParentId != signature.ParentId || BlobIdx != signature.BlobIdx || OtherwiseBecameDirty(signature);
        }

        /// <summary>
        /// Reading ParentNo always throws NotImplementedException with the runtime type in the
        /// message, e.g. "...Entity: Veldatix.Base.App.Model.Models.Signature". The Ignore and
        /// JsonIgnore attributes keep SQLite mapping and Newtonsoft.Json serialization from
        /// touching it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [Ignore]
        public string ParentNo => throw new NotImplementedException($"ParentNo is not implemented in the Entity: {GetType()}");
    }
}
