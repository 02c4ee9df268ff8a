#region Using Directives

using Veldatix.Base.App.Views;

#endregion

namespace Veldatix.Torvalix.App.Views
{
    /// <summary>
    /// Declares no members beyond a constructor, so all behavior is inherited.
    /// </summary>
    public class ProjectDocumentsPage : TorvalixDocumentsPage
    {
        /// <summary>
        /// Empty body; only the base parameterless constructor runs.
        /// </summary>
        public ProjectDocumentsPage()
        {
        }
    }
}
