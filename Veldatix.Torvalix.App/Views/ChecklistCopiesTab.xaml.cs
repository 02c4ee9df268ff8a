/*
 * Gives ChecklistCopiesPage's behavior unchanged under a tab type name.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class ChecklistCopiesTab : ChecklistCopiesPage
    {
        /// <summary>
        /// Implicitly runs the parameterless base constructor; adds no setup.
        /// </summary>
        public ChecklistCopiesTab()
        {
        }
    }
}
