/*
 * Declares IssuePhotosTab as a TorvalixDocumentsPage subclass that adds only an empty constructor.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class IssuePhotosTab : TorvalixDocumentsPage
    {
        public IssuePhotosTab()
        {
        }
    }
}
