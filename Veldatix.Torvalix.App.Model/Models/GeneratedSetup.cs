#region Logic section
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of Setup. Can also be used as
    /// Setup itself if wanted.
    /// </summary>
    public abstract class GeneratedSetup
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of Setup. Can also be used as
        /// Setup itself if wanted.
        /// </summary>
        protected GeneratedSetup() { }
        #region Generated fields
        /// <summary>
        /// These are plain bools, not nullable, so a new Setup starts with all three false. The
        /// dirty check cannot tell a flag that was never set from one that was turned off.
        /// </summary>
        private bool _showSubGroupForExtensions;
        private bool _deliveries;
        private bool _applications;
        #endregion Generated fields

        #region Generated properties
        /// <summary>Corresponding property in data type is of type bit</summary>
        public bool ShowSubGroupForExtensions
        {
            get => _showSubGroupForExtensions;
            set => SetProperty(ref _showSubGroupForExtensions, value);
        }
        /// <summary>Corresponding property in data type is of type bit</summary>
        public bool Deliveries
        {
            get => _deliveries;
            set => SetProperty(ref _deliveries, value);
        }
        /// <summary>Corresponding property in data type is of type bit</summary>
        public bool Applications
        {
            get => _applications;
            set => SetProperty(ref _applications, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Only the three flags are compared here. Anything else about Setup that should count as a
        /// change has to be checked in OtherwiseBecameDirty, which runs only when all three flags
        /// match.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedSetup other = CastOrThrow<GeneratedSetup>(original);
            if (ShowSubGroupForExtensions != other.ShowSubGroupForExtensions) return true;
            if (Deliveries != other.Deliveries) return true;
            if (Applications != other.Applications) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
