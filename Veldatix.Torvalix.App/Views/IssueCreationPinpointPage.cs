/*
 * Exposes the pinpoint tab's behavior unchanged under a separate page type.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class IssueCreationPinpointPage : IssuePinpointTab
    {
        public IssueCreationPinpointPage() : base()
        {
        }
    }
}
