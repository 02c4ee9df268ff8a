#region Logic section
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of Vendor. Can also be used as
    /// Vendor itself if wanted.
    /// </summary>
    public abstract class GeneratedVendor
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of Vendor. Can also be used as
        /// Vendor itself if wanted.
        /// </summary>
        protected GeneratedVendor() { }
        #region Generated fields
        /// <summary>
        /// No is a string, so leading zeros are kept and it is compared as text.
        /// </summary>
        private string _no;
        private string _name;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string No
        {
            get => _no;
            set => SetProperty(ref _no, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        #endregion Generated properties

        /// <summary>
        /// No and Name are compared ordinally and case-sensitively, and null differs from "". A
        /// change to either returns true before OtherwiseBecameDirty is reached.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedVendor other = CastOrThrow<GeneratedVendor>(original);
            if (No != other.No) return true;
            if (Name != other.Name) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
