/*
 * Dismisses focus from the chat input whenever the user taps the list or the surrounding grid, so
 * taps outside the input close the entry without other handling.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupedCommentsPage : EventAwareContentPage
	{
		public GroupedCommentsPage()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because gridContainer and chatInput are only set
			// once the XAML has loaded.
			unFocusChatInputByTapping();
		}

		public void OnListTapped (object sender, ItemTappedEventArgs e)
		{
			chatInput.UnFocusEntry ();
		}

		private void unFocusChatInputByTapping()
		{
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) =>
			{
				chatInput.UnFocusEntry ();
			};

			gridContainer.GestureRecognizers.Add(tapGestureRecognizer);
		}
	}
}
