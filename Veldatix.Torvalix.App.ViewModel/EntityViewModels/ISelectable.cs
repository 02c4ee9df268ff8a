/*
 * Declares a contract for items whose expanded state can be read and set.
 */
namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public interface ISelectable
    {
        bool IsExpanded { get; set; }
    }
}
