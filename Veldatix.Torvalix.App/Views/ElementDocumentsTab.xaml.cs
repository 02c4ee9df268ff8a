/*
 * Element documents tab; it adds nothing to the inherited documents page.
 */
using Veldatix.Torvalix.App.UserControls;

namespace Veldatix.Torvalix.App.Views
{
    public class ElementDocumentsTab : TorvalixDocumentsPage
    {
    }
}
