#region Using Directives

using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.ViewModels;

#endregion

namespace Veldatix.Torvalix.App.Views
{
    public class ProjectDocumentsPage : TorvalixDocumentsPage
    {
        public ProjectDocumentsPage()
        {
        }
    }
}
