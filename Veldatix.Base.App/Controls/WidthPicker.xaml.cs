/*
 * Lets the user pick one of three widths, 5, 10 or 20, by tapping images, and keeps the choice
 * only as background colour: the selected ContentView turns LightGray and deselected ones turn
 * Gray. Reading SelectedWidth finds the LightGray view and returns its width. The tap handler maps
 * the tapped image's parent view to its width and sets the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WidthPicker : Grid
    {
        /// <summary>
        /// Maps each of the three XAML-named views to its width, so a tapped image's parent is
        /// looked up here.
        /// </summary>
        Dictionary<ContentView, float> widthContentViews;
        public WidthPicker()
        {
            InitializeComponent();
            widthContentViews = new Dictionary<ContentView, float>
            {
                { _thinWidth, 5f },
                { _mediumWidth, 10f },
                { _thickWidth, 20f }
            };
            SelectedWidth = 5f;
        }

        public float SelectedWidth
        {
            get
            {
                ContentView LightGrayContentView = widthContentViews.Keys
                    .Where(x => x.BackgroundColor == Color.LightGray).FirstOrDefault();
                if (LightGrayContentView != null && widthContentViews.TryGetValue(LightGrayContentView, out float width))
                {
                    return width;
                }
                // Falls back to 5 when no view is highlighted, for example after SelectedWidth is
                // set to an unlisted value such as 7.
                return 5f;
            }
            set
            {
                // Clears first so that at most one view stays LightGray; an unlisted value leaves
                // none highlighted.
                deselectAllContentViews();
                var select = widthContentViews.Where(x => x.Value == value);
                if (!select.Any())
                {
                    return;
                }
                select.FirstOrDefault().Key.BackgroundColor = Color.LightGray;
            }
        }

        void deselectAllContentViews()
        {
            foreach (var contentView in widthContentViews.Keys.Where(x => x.BackgroundColor == Color.LightGray))
            {
                contentView.BackgroundColor = Color.Gray;
            }
        }

        void widthSelected(object sender, EventArgs e)
        {
            var image = (Image)sender;
            // The cast works only if the tapped image sits directly inside a ContentView.
            var contentView = (ContentView)image.Parent;
            if (widthContentViews.TryGetValue(contentView, out float width))
            {
                SelectedWidth = width;
            }
        }
    }
}
