using System.Windows.Input;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    /// <summary>
    /// The bar under the comments where a new comment is typed and sent.
    /// </summary>
    public class ChatInputBarView : ContentView
    {
        private readonly Entry _entry = new Entry();

        public ChatInputBarView()
        {
            // Pressing return runs Command with a null parameter. With no Command set, nothing
            // happens.
            _entry.Completed += (sender, args) => Command?.Execute(null);
            Content = _entry;
        }

        public string Text
        {
            get => _entry.Text;
            set => _entry.Text = value;
        }

        public ICommand Command { get; set; }

        public void UnFocusEntry() => _entry.Unfocus();
    }
}
