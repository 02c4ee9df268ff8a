/*
 * An entity holding a byte array together with two Guids, a sequence number, an offset and a size,
 * with change detection against an earlier copy.
 */
using Veldatix.Base.App.Model.BaseClasses;
using SQLite;
using System;

namespace Veldatix.Base.App.Model.Models
{
    public class DataChunk : ModelBase
    {
        private Guid _guid;
        private Guid _dataId;
        private int _sequenceNo;
        private int _offset;
        private int _size;
        /// <summary>
        /// Offset, Size and the array's own length are stored independently of one another.
        /// </summary>
        private byte[] _chunk;

        public Guid Guid
        {
            get { return _guid; }
            set { SetProperty(ref _guid, value); }
        }
        public Guid DataId
        {
            get { return _dataId; }
            set { SetProperty(ref _dataId, value); }
        }
        public int SequenceNo
        {
            get { return _sequenceNo; }
            set { SetProperty(ref _sequenceNo, value); }
        }
        public int Offset
        {
            get { return _offset; }
            set { SetProperty(ref _offset, value); }
        }
        public int Size
        {
            get { return _size; }
            set { SetProperty(ref _size, value); }
        }
        public byte[] Chunk
        {
            get { return _chunk; }
            set { SetProperty(ref _chunk, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<DataChunk>(original);
            // Chunk is compared by reference. Assigning a new array with identical bytes counts as
            // a change, while editing bytes inside the same array does not, since the instance is
            // unchanged.
            return Guid != orig.Guid
                || DataId != orig.DataId
                || SequenceNo != orig.SequenceNo
                || Offset != orig.Offset
                || Size != orig.Size
                || Chunk != orig.Chunk
                || OtherwiseBecameDirty(orig);
        }
    }
}
