/*
 * Turns list selection into navigation: assigning an item passes the page's IsEditable flag to it,
 * runs its navigate-to-details command, and then clears the selection again.
 */
using System.Diagnostics.CodeAnalysis;
using Veldatix.Base.App.ViewModel.Interfaces.EntityViewModels;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.Other
{
    public abstract class OverviewViewModelBase<T> : BindableBase where T : INavigateToDetailsAware
    {
        private bool _isEditable;

        private T _selectedItem;
        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                if (_selectedItem != null)
                {
                    _selectedItem.NavigateAsEditable = IsEditable;
                    _selectedItem?.NavigateToDetailsCommand?.Execute();
                }
                // Clearing and notifying deselects the row, so tapping the same item again fires
                // the setter again.
                _selectedItem = default;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }
    }
}
