/*
 * An entity holding one extension code, with change detection that compares Code against an
 * earlier copy before deferring to the base class check.
 */
using Veldatix.Base.App.Model.BaseClasses;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class AllowedFileExtension : ModelBase
    {
        private string _code;

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<AllowedFileExtension>(original);
            return Code != orig.Code || OtherwiseBecameDirty(orig);
        }
    }
}
