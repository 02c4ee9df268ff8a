/*
 * Lets the user pick one of six fixed colors, storing the selection only as a LightGray background
 * on the chosen ContentView; tapping a BoxView routes through its parent ContentView into the
 * SelectedColor setter.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ColorPicker : Grid
	{
		Dictionary<ContentView, Color> colorContentViews;

		public ColorPicker ()
		{
			InitializeComponent ();

			// Built after InitializeComponent, which creates the named views used here as keys.
			colorContentViews = new Dictionary<ContentView, Color> {
				{ this._blackColorContentView, Color.Black },
				{ this._blueColorContentView, Color.Blue },
				{ this._greenColorContentView, Color.Green },
				{ this._redColorContentView, Color.Red },
				{ this._whiteColorContentView, Color.White },
				{ this._yellowColorContentView, Color.Yellow }
			};

			this.SelectedColor = Color.Yellow;
		}

		public Color SelectedColor {
			get {
				// A view counts as selected only while its background is LightGray.
				var selectedContentView = colorContentViews.Keys.Where(x => x.BackgroundColor == Color.LightGray).FirstOrDefault();
				if (selectedContentView != null && colorContentViews.TryGetValue(selectedContentView, out Color outColor))
					return outColor;
				// With no highlighted view, for example after setting an unlisted color, Red is
				// reported.
				return Color.Red;
			}
			set {
				this.deselectAllContentViews();

				var contentViewsForSelectedColor = colorContentViews.Where(x => x.Value == value);
				// An unlisted color leaves every view deselected.
				if (!contentViewsForSelectedColor.Any())
					return;

				contentViewsForSelectedColor.FirstOrDefault().Key.BackgroundColor = Color.LightGray;
			}
		}

		void deselectAllContentViews()
		{
			var selectedContentViews = colorContentViews.Keys.Where(x => x.BackgroundColor == Color.LightGray);
			// Only highlighted views are reset to Gray; the rest keep their current background.
			foreach (var selectedContentView in selectedContentViews)
				selectedContentView.BackgroundColor = Color.Gray;
		}

		void colorSelected(object sender, System.EventArgs e)
		{
			var box = (BoxView)sender;
			// The sender's parent must be one of the mapped ContentViews for the tap to change the
			// selection.
			var parent = (ContentView)box.Parent;
			if (colorContentViews.TryGetValue(parent, out Color value))
				this.SelectedColor = value;
		}
	}
}
