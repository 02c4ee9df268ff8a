/*
 * Wraps a picker row in a bindable selection flag; every assignment to IsSelected, even one with
 * an unchanged value, calls the callback given to the constructor.
 */
using System;
using Veldatix.Base.App.ViewModel.PickerBase;
using Prism.Mvvm;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public class SelectablePickerItemViewModel : BindableBase
    {
        private readonly Action _onItemSelectChanged;
        private bool _isSelected;

        public SelectablePickerItemViewModel(Action onItemSelectChanged)
        {
            _onItemSelectChanged = onItemSelectChanged;
        }

        public PickerItem PickerItem { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
                _onItemSelectChanged();
            }
        }
    }
}
