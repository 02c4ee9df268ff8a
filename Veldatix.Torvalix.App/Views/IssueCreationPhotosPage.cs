/*
 * Exposes the documents page's behavior unchanged under a separate page type.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class IssueCreationPhotosPage : TorvalixDocumentsPage
    {
        public IssueCreationPhotosPage() : base()
        {
        }
    }
}
