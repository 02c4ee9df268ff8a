/*
 * Declares a page that adds no members beyond what GroupedCommentsPage provides.
 */
namespace Veldatix.Torvalix.App.Views;

public class ExtensionLineCommentsPage : GroupedCommentsPage
{
}
