/*
 * Declares a page that adds no members beyond what TorvalixDocumentsPage provides.
 */
namespace Veldatix.Torvalix.App.Views;

public class ExtensionLineDocumentsPage : TorvalixDocumentsPage
{
}
