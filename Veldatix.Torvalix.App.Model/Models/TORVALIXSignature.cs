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
    /// Īse this class to change the settings for the class TORVALIXSignature. This class
    /// is deleted whenever the file is regenerated.
    /// </summary>
    public class TORVALIXSignature : GeneratedTORVALIXSignature
    {
    }
}
