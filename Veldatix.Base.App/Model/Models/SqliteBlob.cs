/*
 * Model holding a raw byte array; its BecameDirty always returns false.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Base.App.Model.Models
{
    public class SqliteBlob : ModelBase
    {
        public byte[] Blob { get; set; }

        public override bool BecameDirty(ModelBase entity)
        {
            return false;
        }
    }
}
