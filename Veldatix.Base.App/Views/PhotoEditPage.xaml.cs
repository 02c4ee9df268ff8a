/*
 * Lets the user draw freehand strokes over a photo taken from the view model, rotate it by quarter
 * turns, and write the result back as PNG bytes. Touch events build SkiaSharp paths keyed by touch
 * id, and a release moves a path into the completed list. Each paint pass decodes the image once,
 * fits it into the canvas, and draws the image and then the strokes. The fitted size kept in
 * _imagePlace is shared by hit-testing, rotation, orientation rescaling and saving. Leaving the
 * page flattens the image and strokes into the view model's Image.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Behaviors;
using Veldatix.Base.App.Behaviors.CustomEventArgs;
using Veldatix.Base.App.ViewModel.PageViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoEditPage
    {
        /// <summary>
        /// Assigned in OnBindingContextChanged and must be set before the first paint, rotation or
        /// save, since all of them read or write its Image bytes.
        /// </summary>
        private PhotoEditPageViewModel _photoEditPageViewModel;

        /// <summary>
        /// Strokes still under a finger, keyed by touch id so several fingers can draw at once.
        /// </summary>
        private readonly Dictionary<long, FingerPaintPolyline> _inProgressPolylines = new();
        /// <summary>
        /// Finished strokes in drawing order; these are the only strokes that rotateLines and
        /// scaleLines transform.
        /// </summary>
        private readonly List<FingerPaintPolyline> _completedPolylines = new();
        /// <summary>
        /// Shared paint whose colour and width are overwritten for each stroke in drawLines.
        /// </summary>
        private readonly SKPaint _paint = new()
        {
            Style = SKPaintStyle.Stroke,
            StrokeCap = SKStrokeCap.Round,
            StrokeJoin = SKStrokeJoin.Round
        };

        private SKBitmap _originalImage;
        /// <summary>
        /// Left and Top are never assigned and stay 0, so Right and Bottom act as the fitted
        /// image's width and height in canvas pixels.
        /// </summary>
        private SKRectI _imagePlace;

        private DisplayOrientation _orientation;
        /// <summary>
        /// Fitted image sizes recorded per orientation by initImageBounds; their ratios drive
        /// scaleLines.
        /// </summary>
        private float _portraitWidth, _portraitHeight;
        private float _landscapeWidth, _landscapeHeight;

        /// <summary>
        /// Fitted size from the previous paint pass, which rotateLines treats as the size before
        /// rotation.
        /// </summary>
        private float _beforeRotationWidth, _beforeRotationHeight;

        /// <summary>
        /// Reading this updates _orientation, so a second read in a row returns false; it is read
        /// once per paint.
        /// </summary>
        private bool IsOrientationChanged
        {
            get
            {
                var isChanged = _orientation != DeviceDisplay.MainDisplayInfo.Orientation;

                _orientation = DeviceDisplay.MainDisplayInfo.Orientation;

                return isChanged;
            }
        }

        /// <summary>
        /// Blocks a second rotation while rotateLeft is suspended at its await.
        /// </summary>
        private bool _isRotating;

        public PhotoEditPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            saveImage();

            base.OnDisappearing();
        }

        protected override void OnBindingContextChanged()
        {
            if (BindingContext is PhotoEditPageViewModel viewModel)
            {
                _photoEditPageViewModel = viewModel;
            }

            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Touch locations arrive in view units and are converted to canvas pixels to match path
        /// coordinates; because the image starts at the origin, only the right and bottom edges are
        /// tested.
        /// </summary>
        private void onTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            var argsLocation = convertToPixel(args.Location);
            var isOutOfImage = argsLocation.X >= _imagePlace.Right || argsLocation.Y >= _imagePlace.Bottom;

            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    // A repeated press for an id that is already drawing is ignored.
                    if (_inProgressPolylines.ContainsKey(args.Id))
                    {
                        break;
                    }

                    if (isOutOfImage)
                    {
                        return;
                    }

                    var strokeColor = _colorPicker.SelectedColor;
                    // The picker width is in view units, so it is scaled like the touch points;
                    // for example, a factor of 3 turns 5 into 15 pixels.
                    var strokedWidth = convertToPixel(_widthPicker.SelectedWidth);
                    var polyline = new FingerPaintPolyline
                    {
                        StrokeColor = strokeColor,
                        StrokeWidth = strokedWidth
                    };

                    polyline.Path.MoveTo(argsLocation);

                    _inProgressPolylines.Add(args.Id, polyline);
                    _canvasView.InvalidateSurface();
                    break;

                case TouchActionType.Moved:
                    if (!_inProgressPolylines.ContainsKey(args.Id))
                    {
                        break;
                    }

                    // Points outside the image are skipped without ending the stroke, so the next
                    // point inside the image is joined by a straight segment from the last kept
                    // point.
                    if (isOutOfImage)
                    {
                        return;
                    }

                    var p = _inProgressPolylines[args.Id];
                    p.Path.LineTo(argsLocation);
                    _canvasView.InvalidateSurface();
                    break;

                case TouchActionType.Released:
                    if (!_inProgressPolylines.ContainsKey(args.Id))
                    {
                        break;
                    }

                    _completedPolylines.Add(_inProgressPolylines[args.Id]);
                    _inProgressPolylines.Remove(args.Id);
                    _canvasView.InvalidateSurface();
                    break;

                case TouchActionType.Cancelled:
                    if (!_inProgressPolylines.ContainsKey(args.Id))
                    {
                        break;
                    }

                    // A cancelled stroke is discarded rather than kept as completed.
                    _inProgressPolylines.Remove(args.Id);
                    _canvasView.InvalidateSurface();
                    break;
            }
        }

        private void onCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            // The bitmap is decoded lazily on the first paint and reused afterwards.
            if (_originalImage == null)
            {
                var imageBytes = _photoEditPageViewModel.Image;
                _originalImage = SKBitmap.Decode(imageBytes);
            }

            var canvas = args.Surface.Canvas;
            canvas.Clear();

            // Must run before DrawBitmap because it sets _imagePlace for this canvas size.
            calculateImageResolution(args);

            canvas.DrawBitmap(_originalImage, _imagePlace);

            drawLines(canvas);
        }

        private float convertToPixel(float fl)
        {
            // Scales view units to pixels by the ratio of pixel width to view width.
            return (float)(_canvasView.CanvasSize.Width * fl /
                           _canvasView.Width);
        }

        private SKPoint convertToPixel(Point pt)
        {
            return new SKPoint((float)(_canvasView.CanvasSize.Width * pt.X /
                                       _canvasView.Width),
                (float)(_canvasView.CanvasSize.Height * pt.Y /
                        _canvasView.Height));
        }

        /// <summary>
        /// Shrinks the image to fit while keeping its aspect ratio and never enlarges it. For
        /// example, a 4000x3000 image on a 1080x1920 canvas gives ratios of 3.70 and 1.56, so it is
        /// divided by 3.70 to 1080x810.
        /// </summary>
        private void calculateImageResolution(SKPaintSurfaceEventArgs args)
        {
            double width = _originalImage.Width;
            double height = _originalImage.Height;

            var ratioW = (double)_originalImage.Width / args.Info.Width;
            var ratioH = (double)_originalImage.Height / args.Info.Height;

            if (ratioW > 1 || ratioH > 1)
            {
                var ratio = System.Math.Max(ratioW, ratioH);
                width /= ratio;
                height /= ratio;
            }

            // Saved before being overwritten so that rotateLines can compare the old size with the
            // new one.
            _beforeRotationWidth = _imagePlace.Right;
            _beforeRotationHeight = _imagePlace.Bottom;

            _imagePlace.Right = (int)width;
            _imagePlace.Bottom = (int)height;

            initImageBounds(_imagePlace.Right, _imagePlace.Bottom);

            if (IsOrientationChanged)
            {
                scaleLines(_orientation);
            }
        }

        /// <summary>
        /// Only completed strokes are cleared; strokes still in progress remain.
        /// </summary>
        private void onClearCanvas(object sender, System.EventArgs e)
        {
            _completedPolylines.Clear();
            _canvasView.InvalidateSurface();
        }

        /// <summary>
        /// rotateLines relies on a paint pass between the two invalidations, which sets _imagePlace
        /// to the rotated size and moves the earlier size into _beforeRotationWidth and
        /// _beforeRotationHeight.
        /// </summary>
        private async void rotateLeft(object sender, System.EventArgs e)
        {
            if (_isRotating)
            {
                return;
            }

            _isRotating = true;

            rotate(-90);

            _canvasView.InvalidateSurface();

            await System.Threading.Tasks.Task.Delay(5);

            rotateLines(-90);

            _canvasView.InvalidateSurface();

            _isRotating = false;
        }

        private void saveImage()
        {
            // Re-decodes the view model's bytes, which rotate keeps current, so the saved image
            // reflects any rotations.
            var imageBytes = _photoEditPageViewModel.Image;
            _originalImage = SKBitmap.Decode(imageBytes);

            // The output is rendered at the fitted size, not at the photo's native resolution.
            var canvasInfo = new SKImageInfo(_imagePlace.Right, _imagePlace.Bottom);
            var surface = SKSurface.Create(canvasInfo);
            var canvas = surface.Canvas;

            canvas.Clear();
            canvas.DrawBitmap(_originalImage, _imagePlace);

            drawLines(canvas);

            canvas.Flush();

            _photoEditPageViewModel.Image = surface.Snapshot().Subset(_imagePlace).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>
        /// The new bitmap swaps width and height. For -90 degrees, translating down by the new
        /// height and then rotating maps a source point (x, y) to (y, newHeight - x), so a 400x300
        /// image becomes 300x400.
        /// </summary>
        private void rotate(int degrees)
        {
            if (_originalImage == null)
            {
                var imageBytes = _photoEditPageViewModel.Image;
                _originalImage = SKBitmap.Decode(imageBytes);
            }

            var newBitmap = new SKBitmap(_originalImage.Height, _originalImage.Width);

            var ctx = new SKCanvas(newBitmap);

            if (degrees < 0)
            {
                ctx.Translate(0, newBitmap.Height);
            }
            else
            {
                ctx.Translate(newBitmap.Width, 0);
            }

            ctx.RotateDegrees(degrees);

            ctx.DrawBitmap(_originalImage, 0, 0);
            ctx.Flush();

            _originalImage = newBitmap;
            // Writes the rotated PNG back so that later decodes, including the one in saveImage,
            // start from the rotated picture.
            _photoEditPageViewModel.Image = SKImage.FromBitmap(newBitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        private void rotateLines(int degrees)
        {
            // The constant is pi/180 and converts degrees to radians.
            var radians = degrees * 0.01745329251994329576923690768489;
            var sin = (float)System.Math.Sin(radians);
            var cos = (float)System.Math.Cos(radians);

            // These factors rescale the rotated points from the old fitted size to the new fitted
            // size.
            var ar = _imagePlace.Height / _beforeRotationWidth;
            var ab = _imagePlace.Width / _beforeRotationHeight;

            foreach (var polyline in _completedPolylines)
            {
                if (polyline.Path.Points.Length != 0)
                {
                    var points = new List<SKPoint>(polyline.Path.Points.Length);

                    foreach (var pt in polyline.Path.Points)
                    {
                        // For -90 degrees, (x, y) becomes roughly (y, -x), and the negative result
                        // is then shifted back into range. For example, (100, 50) in a 1080x810
                        // image becomes (50, -100), then (50, 980), and with a new size of
                        // 810x1080 both factors are 1. This matches the bitmap mapping (y, 1080 -
                        // x).
                        var x = pt.X * cos - pt.Y * sin;
                        var y = pt.X * sin + pt.Y * cos;

                        if (x < 0)
                        {
                            x += _beforeRotationHeight;
                        }

                        if (y < 0)
                        {
                            y += _beforeRotationWidth;
                        }

                        x *= ar;
                        y *= ab;

                        points.Add(new SKPoint(x, y));
                    }

                    polyline.Path.Reset();
                    // The path is rebuilt from the transformed points; the first LineTo repeats
                    // the starting point.
                    polyline.Path.MoveTo(points[0]);

                    foreach (var point in points)
                    {
                        polyline.Path.LineTo(point);
                    }
                }
            }
        }

        private void drawLines(SKCanvas canvas)
        {
            // Completed strokes are drawn first, so strokes in progress appear on top.
            foreach (var polyline in _completedPolylines)
            {
                _paint.Color = polyline.StrokeColor.ToSKColor();
                _paint.StrokeWidth = polyline.StrokeWidth;

                canvas.DrawPath(polyline.Path, _paint);
            }

            foreach (var polyline in _inProgressPolylines.Values)
            {
                _paint.Color = polyline.StrokeColor.ToSKColor();
                _paint.StrokeWidth = polyline.StrokeWidth;

                canvas.DrawPath(polyline.Path, _paint);
            }
        }

        private void initImageBounds(float newWidth, float newHeight)
        {
            // Sizes are recorded only for Portrait and Landscape; any other orientation leaves
            // both pairs unchanged.
            var orientation = DeviceDisplay.MainDisplayInfo.Orientation;

            if (orientation == DisplayOrientation.Landscape)
            {
                _landscapeWidth = newWidth;
                _landscapeHeight = newHeight;
            }

            if (orientation == DisplayOrientation.Portrait)
            {
                _portraitWidth = newWidth;
                _portraitHeight = newHeight;
            }
        }

        /// <summary>
        /// Rescales completed strokes by the ratio of the portrait size to the landscape size,
        /// dividing on a switch to landscape and multiplying otherwise. For example, portrait
        /// 1080x810 and landscape 1440x1080 give 0.75, so (400, 300) becomes about (533, 400) in
        /// landscape.
        /// </summary>
        private void scaleLines(DisplayOrientation orientation)
        {
            foreach (var polyline in _completedPolylines)
            {
                if (polyline.Path.Points.Length != 0)
                {
                    var widthRatio = _portraitWidth / _landscapeWidth;
                    var heightRatio = _portraitHeight / _landscapeHeight;

                    var points = new List<SKPoint>(polyline.Path.Points.Length);

                    foreach (var pt in polyline.Path.Points)
                    {
                        var point = orientation == DisplayOrientation.Landscape ? new SKPoint(pt.X / widthRatio, pt.Y / heightRatio) : new SKPoint(pt.X * widthRatio, pt.Y * heightRatio);
                        points.Add(point);
                    }

                    polyline.Path.Reset();
                    polyline.Path.MoveTo(points[0]);

                    foreach (var point in points)
                    {
                        polyline.Path.LineTo(point);
                    }
                }
            }
        }
    }
}
