/*
 * Describes one menu entry for binding: caption, image, command and its parameter, screen order
 * and automation id. IsVisible is always true unless a subclass overrides it.
 */
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.Other
{
    public class MenuItemViewModel : BindableBase
    {
        public string Caption { get; set; }
        public DelegateCommand<string> Command { get; set; }
        public string CommandParameter { get; set; }
        public ImageSource ImageSource { get; set; }
        public int OrderOnScreen { get; set; }
        public string AutomationId { get; set; }
        public virtual bool IsVisible => true;
    }
}
