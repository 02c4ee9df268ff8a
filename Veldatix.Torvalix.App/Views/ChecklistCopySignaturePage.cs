/*
 * Defines a signature page subtype that inherits all behavior from SignaturePage unchanged.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class ChecklistCopySignaturePage : SignaturePage
    {
        public ChecklistCopySignaturePage() : base()
        {
        }
    }
}
