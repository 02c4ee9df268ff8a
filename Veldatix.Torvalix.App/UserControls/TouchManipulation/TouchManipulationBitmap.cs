/*
 * Draws a bitmap under a transform matrix, together with the pinpoints from a view model, and
 * turns raw touch events into pans, pinch scales and taps. ProcessTouchEvent tracks each finger's
 * start point and last point by id. Moves change Matrix, and a release with no other finger down
 * and little travel counts as a tap. A tap maps the screen point back through the inverted matrix
 * into bitmap coordinates and passes them to the view model, both to store the pinpoint and to
 * look for an issue near it. A tap then calls the invalidate action that was passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using Veldatix.Base.App.Behaviors.CustomEventArgs;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;

namespace Veldatix.Torvalix.App.UserControls.TouchManipulation
{
    /// <summary>
    /// A drawing with the pinpoints of its issues: one finger moves it, two fingers scale it (where the mode allows),
    /// and a tap sets the pinpoint of the issue or opens the issue pinned nearest to it.
    /// </summary>
    public class TouchManipulationBitmap
    {
        /// <summary>
        /// The largest distance, in screen units, between press and release that still counts as a
        /// tap. A finger that slides 12 units is not a tap.
        /// </summary>
        private const float TapTolerance = 10;
        /// <summary>
        /// The radius of a pinpoint on screen. Paint divides it by the current scale so a dot keeps
        /// the same screen size at any zoom; at scale 2 it draws radius 6 in bitmap units.
        /// </summary>
        private const float PinpointRadius = 12;

        private readonly SKBitmap _bitmap;
        private readonly IIssuePinpointPageViewModel _viewModel;
        private readonly Action _invalidate;
        /// <summary>
        /// Each finger that is down, keyed by id: where it was pressed, used for the tap test, and
        /// where it was last seen, used for the next move's delta.
        /// </summary>
        private readonly Dictionary<long, (SKPoint Start, SKPoint Last)> _touches = new Dictionary<long, (SKPoint, SKPoint)>();

        public TouchManipulationBitmap(SKBitmap bitmap, IIssuePinpointPageViewModel viewModel, float scale, Action invalidate)
        {
            _bitmap = bitmap;
            _viewModel = viewModel;
            _invalidate = invalidate;
            // Starts as a pure scale with no translation, so the bitmap's corner sits at the
            // view's origin.
            Matrix = SKMatrix.CreateScale(scale, scale);
        }

        public SKMatrix Matrix { get; set; }

        public TouchManipulationManager TouchManager { get; set; } = new TouchManipulationManager();

        public void Scale(float scale) => Matrix = SKMatrix.CreateScale(scale, scale);

        public void Paint(SKCanvas canvas)
        {
            canvas.Save();
            canvas.SetMatrix(Matrix);
            canvas.DrawBitmap(_bitmap, 0, 0);
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
            {
                // A null Pinpoints list is treated as empty.
                foreach (var pinpoint in _viewModel.Pinpoints ?? Enumerable.Empty<Pinpoint>())
                {
                    paint.Color = new SKColor(pinpoint.Color.R, pinpoint.Color.G, pinpoint.Color.B, pinpoint.Color.A);
                    canvas.DrawCircle(pinpoint.X, pinpoint.Y, PinpointRadius / Matrix.ScaleX, paint);
                }

                // The issue's own pinpoint is drawn in red over the others, but only when both of
                // its coordinates are present.
                if (_viewModel.HasPinpoint && _viewModel.DocumentUsage?.PointX != null && _viewModel.DocumentUsage.PointY != null)
                {
                    paint.Color = SKColors.Red;
                    canvas.DrawCircle((float)_viewModel.DocumentUsage.PointX.Value, (float)_viewModel.DocumentUsage.PointY.Value, PinpointRadius / Matrix.ScaleX, paint);
                }
            }

            canvas.Restore();
        }

        public void ProcessTouchEvent(long id, TouchActionType type, SKPoint location)
        {
            switch (type)
            {
                case TouchActionType.Pressed:
                    _touches[id] = (location, location);
                    break;
                // Moves and releases for an id that was never pressed, or that was cancelled, are
                // ignored.
                case TouchActionType.Moved when _touches.ContainsKey(id):
                    move(id, location);
                    // Last is updated only after move has used the old value to compute the delta.
                    _touches[id] = (_touches[id].Start, location);
                    break;
                case TouchActionType.Released when _touches.ContainsKey(id):
                    var start = _touches[id].Start;
                    _touches.Remove(id);
                    // The count is checked after the removal, so a tap needs this to be the last
                    // finger lifted. Lifting one of two fingers after a pinch never taps.
                    if (_touches.Count == 0 && SKPoint.Distance(start, location) <= TapTolerance)
                    {
                        tap(location);
                    }
                    break;
                case TouchActionType.Cancelled:
                    _touches.Remove(id);
                    break;
            }
        }

        private void move(long id, SKPoint location)
        {
            var last = _touches[id].Last;
            // With one finger, in any mode but None, the drawing follows the finger. A move from
            // (100,100) to (110,95) adds a translation of (10,-5) after the existing transform.
            if (_touches.Count == 1 && TouchManager.Mode != TouchManipulationMode.None)
            {
                Matrix = Matrix.PostConcat(SKMatrix.CreateTranslation(location.X - last.X, location.Y - last.Y));
                return;
            }

            // With two fingers in IsotropicScale mode, the other finger is the fixed pivot, and
            // the scale is this finger's new distance from it divided by its old distance; 100 to
            // 150 gives 1.5 about the pivot. An old distance of zero gives a scale of 1. In
            // PanOnly mode, two fingers do nothing.
            if (_touches.Count == 2 && TouchManager.Mode == TouchManipulationMode.IsotropicScale)
            {
                var pivot = _touches.First(x => x.Key != id).Value.Last;
                var before = SKPoint.Distance(pivot, last);
                var scale = before == 0 ? 1 : SKPoint.Distance(pivot, location) / before;
                Matrix = Matrix.PostConcat(SKMatrix.CreateScale(scale, scale, pivot.X, pivot.Y));
            }
        }

        private void tap(SKPoint location)
        {
            // A matrix that cannot be inverted, such as one scaled by zero, yields no bitmap
            // point, so the tap is dropped.
            if (!Matrix.TryInvert(out var inverse))
            {
                return;
            }

            var point = inverse.MapPoint(location);
            _viewModel.UpdatePinpointPositionInDatabase((decimal)point.X, (decimal)point.Y, _invalidate);
            // The search radius is twice the pinpoint radius, in bitmap units: 24 / 2 = 12 at
            // scale 2.
            _viewModel.NavigateToIssue(point.X, point.Y, PinpointRadius * 2 / Matrix.ScaleX);
            _invalidate?.Invoke();
        }
    }
}
