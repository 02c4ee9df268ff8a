using SkiaSharp;
using Xamarin.Forms;

namespace Veldatix.Base.App.Views
{
    /// <summary>One stroke drawn with the finger on a photo.</summary>
    public class FingerPaintPolyline
    {
        /// <summary>
        /// Read-only, so a stroke keeps one path for its lifetime and points are added to it.
        /// </summary>
        public SKPath Path { get; } = new SKPath();

        public Color StrokeColor { get; set; }

        public float StrokeWidth { get; set; }
    }
}
