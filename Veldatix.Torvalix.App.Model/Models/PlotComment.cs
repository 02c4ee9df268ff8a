#region Logic section
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using SQLite;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Īse this class to change the settings for the class PlotComment. This class
    /// is deleted whenever the file is regenerated.
    /// </summary>
    public class PlotComment : GeneratedPlotComment, IComment
    {
        /// <summary>
        /// Write-only alias: IComment callers set PlotId through it, and Ignore keeps SQLite from
        /// mapping it as its own column.
        /// </summary>
        [Ignore]
        public Guid? ParentId { set => PlotId = value; }
    }
}
