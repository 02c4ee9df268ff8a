// Stand-in for SignaturePad.Forms (not the library): the pad holds the points of the signature
// (a point at (-10000, -10000) separates strokes, as the library writes them) and draws them with
// SkiaSharp into an image.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat
    {
        Png,
        Jpeg
    }

    public class SignaturePadView : Grid
    {
        private static readonly Point StrokeSeparator = new Point(-10000, -10000);
        private List<Point> _points = new List<Point>();

        public IEnumerable<Point> Points
        {
            get => _points;
            set => _points = value?.ToList() ?? new List<Point>();
        }

        public bool IsBlank => !_points.Any(x => !x.Equals(StrokeSeparator));

        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 2;

        /// <summary>
        /// keepAspectRatio has no effect here, and the image is drawn at one pixel per unit of the
        /// points. Without cropping, the image runs from 0 to the largest point plus the stroke
        /// width, not to the size of the pad.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat imageFormat, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (IsBlank)
            {
                return Task.FromResult<Stream>(null);
            }

            var strokes = splitStrokes();
            var all = strokes.SelectMany(x => x).ToList();
            var left = shouldCrop ? all.Min(x => x.X) - StrokeWidth : 0;
            var top = shouldCrop ? all.Min(x => x.Y) - StrokeWidth : 0;
            var width = (int)Math.Ceiling(all.Max(x => x.X) - left + StrokeWidth) + 1;
            var height = (int)Math.Ceiling(all.Max(x => x.Y) - top + StrokeWidth) + 1;

            using var surface = SKSurface.Create(new SKImageInfo(width, height));
            var canvas = surface.Canvas;
            canvas.Clear(imageFormat == SignatureImageFormat.Png ? SKColors.Transparent : SKColors.White);
            using var paint = new SKPaint
            {
                Color = new SKColor((byte)(StrokeColor.R * 255), (byte)(StrokeColor.G * 255), (byte)(StrokeColor.B * 255)),
                StrokeWidth = StrokeWidth,
                Style = SKPaintStyle.Stroke,
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true
            };
            foreach (var stroke in strokes)
            {
                using var path = new SKPath();
                path.MoveTo((float)(stroke[0].X - left), (float)(stroke[0].Y - top));
                foreach (var point in stroke.Skip(1))
                {
                    path.LineTo((float)(point.X - left), (float)(point.Y - top));
                }

                canvas.DrawPath(path, paint);
            }

            using var image = surface.Snapshot();
            using var data = image.Encode(imageFormat == SignatureImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 100);
            return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
        }

        private List<List<Point>> splitStrokes()
        {
            var strokes = new List<List<Point>> { new List<Point>() };
            foreach (var point in _points)
            {
                if (point.Equals(StrokeSeparator))
                {
                    strokes.Add(new List<Point>());
                    continue;
                }

                strokes[strokes.Count - 1].Add(point);
            }

            return strokes.Where(x => x.Count > 0).ToList();
        }
    }
}
