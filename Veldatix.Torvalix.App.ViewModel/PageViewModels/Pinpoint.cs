/*
 * Joins an issue to its position on a document so a marker can be drawn. Issue and DocumentUsage
 * must both be set before any computed property is read.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class Pinpoint
    {
        public Issue Issue { get; set; }
        public DocumentUsage DocumentUsage { get; set; }
        public string Text => Issue.Description;
        public System.Drawing.Color Color => IssueViewModel.GetStatusColor(Issue);
        public float X => (float)DocumentUsage.PointX.Value;
        public float Y => (float)DocumentUsage.PointY.Value;
    }
}
