/*
 * Unfocuses the chat input when the user taps the container grid or a list item, so touches
 * elsewhere on the page take focus away from it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommentsPage : EventAwareContentPage
	{
		public CommentsPage()
		{
			InitializeComponent();

			// Runs after InitializeComponent, which creates gridContainer and chatInput.
			unFocusChatInputByTapping();
		}

		public void OnListTapped(object sender, ItemTappedEventArgs e)
		{
			chatInput.UnFocusEntry();
		}

		private void unFocusChatInputByTapping()
		{
			var gestureRecognizer = new TapGestureRecognizer();

			gestureRecognizer.Tapped += (s, e) =>
			{
				chatInput.UnFocusEntry();
			};

			gridContainer.GestureRecognizers.Add(gestureRecognizer);
		}
	}
}
