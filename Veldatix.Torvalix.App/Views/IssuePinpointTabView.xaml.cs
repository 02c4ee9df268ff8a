/*
 * Shows a document image on a SkiaSharp canvas that the user can pan and zoom by touch. Once a
 * binding context arrives, the view model is reloaded with a callback that repaints the canvas.
 * The first paint after the document has a blob index decodes the image, wraps it in a
 * TouchManipulationBitmap with a fit scale (1.0 on iOS) and clears the download-started flag.
 * Touches are mapped to canvas pixels and forwarded to that bitmap for tracked ids. On iOS the fit
 * scale is applied on a later paint instead.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldatix.Base.App.Behaviors.CustomEventArgs;
using Veldatix.Base.App.Controls;
using SkiaSharp;
using SkiaSharp.Views.Forms;

using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.UserControls.TouchManipulation;
using System.Collections.Generic;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssuePinpointTabView : ContentView
    {
        /// <summary>
        /// Ids that were pressed and not yet released or cancelled; Moved and Released events for
        /// any other id are ignored.
        /// </summary>
        private readonly List<long> _touchIds = new List<long>();

        /// <summary>
        /// Set only once, so later binding context changes keep the first view model; painting is
        /// skipped until then.
        /// </summary>
        private bool _isInitialized = false;
        private IIssuePinpointPageViewModel _issuePinpointPageViewModel;
        private TouchManipulationBitmap _bitmap;
        private bool _isScaledOnIos = false;
        private SKBitmap _originalImage;

        public IssuePinpointTabView()
        {
            InitializeComponent();
        }

        public void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            if (_bitmap == null)
            {
                return;
            }

            (double x, double y) = args.Location;
            // Converts view units to canvas pixels, e.g. a 1080 px canvas in a 360-unit view maps
            // x = 100 to 300.
            var point = new SKPoint(
                (float)(canvasView.CanvasSize.Width * x / canvasView.Width),
                (float)(canvasView.CanvasSize.Height * y / canvasView.Height));

            switch (args.Type)
            {
                // A press only starts tracking and does not repaint; Moved and Released do.
                case TouchActionType.Pressed:
                    _touchIds.Add(args.Id);
                    _bitmap.ProcessTouchEvent(args.Id, args.Type, point);
                    break;

                case TouchActionType.Moved:
                    if (_touchIds.Contains(args.Id))
                    {
                        _bitmap.ProcessTouchEvent(args.Id, args.Type, point);
                        canvasView.InvalidateSurface();
                    }
                    break;

                case TouchActionType.Released:
                case TouchActionType.Cancelled:
                    if (_touchIds.Contains(args.Id))
                    {
                        _bitmap.ProcessTouchEvent(args.Id, args.Type, point);
                        _touchIds.Remove(args.Id);
                        canvasView.InvalidateSurface();
                    }
                    break;
            }
        }

        public void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (!_isInitialized)
            {
                return;
            }

            // Without a document or blob index the method returns before clearing, so nothing is
            // drawn.
            if (_issuePinpointPageViewModel.DocumentViewModel?.Entity.BlobIdx == null)
            {
                return;
            }
            
            // The bitmap is built once per view instance, since nothing shown resets it to null.
            if (_bitmap == null)
            {
                _originalImage = SKBitmap.Decode(_issuePinpointPageViewModel.DocumentViewModel.BlobFile);

                double scale = calculateImageScale(args, _originalImage);
                if (Device.RuntimePlatform == Device.iOS)
                {
                    scale = 1.0;
                }

                _bitmap = new TouchManipulationBitmap(_originalImage, _issuePinpointPageViewModel, (float)scale, updateAfterDownload);
                _bitmap.TouchManager.Mode = TouchManipulationMode.IsotropicScale;
                _issuePinpointPageViewModel.DocumentViewModel.CurrentDownload.DownloadIsStarted = false;
            }

            // Scale only on start
            if (Device.RuntimePlatform == Device.iOS && !_isScaledOnIos)
            {
                // Until the surface is larger than 2 px each way the flag stays false, so each
                // paint retries the scaling.
                if (args.Info.Width > 2 && args.Info.Height > 2)
                {
                    _bitmap.Scale((float)calculateImageScale(args, _originalImage));
                    _isScaledOnIos = true;
                }
            }

            var canvas = args.Surface.Canvas;
            canvas.Clear();
            _bitmap.Paint(canvas);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext == null || _isInitialized) return;
            _issuePinpointPageViewModel = (IIssuePinpointPageViewModel)BindingContext;
            _isInitialized = true;
            
            // The callback repaints the canvas, letting the paint handler build the bitmap when
            // data is ready.
            _issuePinpointPageViewModel.ReloadViewModel(updateAfterDownload);
        }

        /// <summary>
        /// Returns the smaller width or height ratio so the whole image fits, e.g. surface 1000x800
        /// and image 2000x1000 give min(0.5, 0.8) = 0.5; returns 1.0 for a missing or zero-sized
        /// image.
        /// </summary>
        private double calculateImageScale(SKPaintSurfaceEventArgs args, SKBitmap image)
        {
            if (image == null || image.Width == 0 || image.Height == 0)
            {
                return 1.0;
            }

            double scaleWidth = (double)args.Info.Width / image.Width;
            double scaleHeight = (double)args.Info.Height / image.Height;

            return Math.Min(scaleWidth, scaleHeight);
        }

        private void updateAfterDownload()
        {
            canvasView.InvalidateSurface();
        }
    }
}
