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
    /// Used to generate subtypes of UnitOfMeasure. Can also be used as
    /// UnitOfMeasure itself if wanted.
    /// </summary>
    public abstract class GeneratedUnitOfMeasure
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of UnitOfMeasure. Can also be used as
        /// UnitOfMeasure itself if wanted.
        /// </summary>
        protected GeneratedUnitOfMeasure() { }
        #region Generated fields
        private string _code;
        private string _description;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
        /// <summary>Corresponding property in data type is of type nvarchar</summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        #endregion Generated properties

        public override bool BecameDirty(ModelBase original)
        {
            // original has to be a GeneratedUnitOfMeasure or a subtype to pass CastOrThrow.
            GeneratedUnitOfMeasure other = CastOrThrow<GeneratedUnitOfMeasure>(original);
            // Both strings are compared ordinally and case-sensitively, and null differs from "".
            // A difference in either returns true before OtherwiseBecameDirty is called.
            if (Code != other.Code) return true;
            if (Description != other.Description) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
