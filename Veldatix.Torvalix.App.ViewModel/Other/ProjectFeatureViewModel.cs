/*
 * Plain data item for one project feature entry: caption, icon, a command with its string
 * parameter, an enabled flag, screen order and whether a tablet version exists; its setters raise
 * no change notifications.
 */
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.ViewModel.Other
{
    public class ProjectFeatureViewModel : BindableBase
    {
        public string Caption { get; set; }

        public DelegateCommand<string> Command { get; set; }

        public string CommandParameter { get; set; }

        public ImageSource ImageSource { get; set; }

        public bool IsEnabled { get; set; }

        public int OrderOnScreen { get; set; }

        public bool HasTabletVersion { get; set; }
    }
}
