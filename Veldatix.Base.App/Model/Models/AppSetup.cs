/*
 * Holds setup values for a privacy policy URL and two decimal size limits, with change detection
 * against an earlier copy.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class AppSetup : ModelBase
    {
        private string _privacyPolicyUrl;
        private decimal _maxPhotoSizeInMb;
        private decimal _nSTMaxMessageSize;

        public string PrivacyPolicyUrl
        {
            get { return _privacyPolicyUrl; }
            set { SetProperty(ref _privacyPolicyUrl, value); }
        }
        public decimal MaxPhotoSizeInMb
        {
            get { return _maxPhotoSizeInMb; }
            set { SetProperty(ref _maxPhotoSizeInMb, value); }
        }
        public decimal NSTMaxMessageSize
        {
            get { return _nSTMaxMessageSize; }
            set { SetProperty(ref _nSTMaxMessageSize, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<AppSetup>(original);
            // Decimal inequality is numeric, so 1.0 and 1.00 count as unchanged even though their
            // scale differs.
            return PrivacyPolicyUrl != orig.PrivacyPolicyUrl
                   || MaxPhotoSizeInMb != orig.MaxPhotoSizeInMb
                   || NSTMaxMessageSize != orig.NSTMaxMessageSize
                   || OtherwiseBecameDirty(orig);
        }
    }
}
