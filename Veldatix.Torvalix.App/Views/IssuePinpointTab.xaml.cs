/*
 * Shows a document image on a SkiaSharp canvas and lets the user pan and zoom it by touch. Setting
 * the binding context starts a view model reload, and its callback repaints the canvas. The first
 * paint after an image blob exists decodes it, fits it to the surface and builds the
 * touch-manipulable bitmap. Touches go to that bitmap only for ids first seen as presses, and
 * every touch repaints.
 */
using Veldatix.Base.App.Behaviors.CustomEventArgs;
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.UserControls.TouchManipulation;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IssuePinpointTab : SafeAreaContentPage
	{
		private bool _isInitialized = false;
		IIssuePinpointPageViewModel _issuePinpointPageViewModel;
		/// <summary>
		/// Ids of fingers currently down. Moves, releases and cancels for ids not pressed here are
		/// ignored, and an id is dropped on release or cancel.
		/// </summary>
		private readonly List<long> _touchIds = new List<long>();
		private TouchManipulationBitmap _bitmap;
		public IssuePinpointTab ()
		{
			InitializeComponent ();
		}

		public void OnCanvasViewTouch(object sender, SKTouchEventArgs args)
		{
			if (_bitmap == null)
				return;

			SKPoint touchLocation = args.Location;

			switch (args.ActionType)
			{
				case SKTouchAction.Pressed:
					_touchIds.Add(args.Id);
					_bitmap.ProcessTouchEvent(args.Id, TouchActionType.Pressed, touchLocation);
					break;

				case SKTouchAction.Moved:
					if (_touchIds.Contains(args.Id))
						_bitmap.ProcessTouchEvent(args.Id, TouchActionType.Moved, touchLocation);
					break;

				case SKTouchAction.Released:
					if (_touchIds.Contains(args.Id))
					{
						_bitmap.ProcessTouchEvent(args.Id, TouchActionType.Released, touchLocation);
						_touchIds.Remove(args.Id);
					}
					break;

				case SKTouchAction.Cancelled:
					if (_touchIds.Contains(args.Id))
					{
						_bitmap.ProcessTouchEvent(args.Id, TouchActionType.Cancelled, touchLocation);
						_touchIds.Remove(args.Id);
					}
					break;
			}

			// Marking the event handled keeps this view receiving the rest of the gesture, and the
			// repaint shows the new transform.
			args.Handled = true;
			((SKCanvasView)sender).InvalidateSurface();
		}

		public void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			// A paint can arrive before a binding context is set, while the view model field is
			// still null.
			if (!_isInitialized)
				return;

			if (_issuePinpointPageViewModel.DocumentViewModel?.Entity.BlobIdx == null)
				return;

			SKCanvas canvas = args.Surface.Canvas;
			// The bitmap is built only once, and later paints reuse it.
			if (_bitmap == null)
			{
				SKBitmap image = SKBitmap.Decode(_issuePinpointPageViewModel.DocumentViewModel.BlobFile);

				// The scale fits the whole image in the surface: a 1000x500 surface and a
				// 2000x2000 image give min(0.5, 0.25) = 0.25.
				double currentScale = calculateImageScale(args, image);
				_bitmap = new TouchManipulationBitmap(image, _issuePinpointPageViewModel, (float)currentScale, updateAfterDownload) { TouchManager = { Mode = TouchManipulationMode.IsotropicScale } };
				_issuePinpointPageViewModel.DocumentViewModel.CurrentDownload.DownloadIsStarted = false;
			}

			canvas.Clear();
			_bitmap.Paint(canvas);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Only the first non-null binding context is used, and later changes are ignored.
			if (BindingContext == null || _isInitialized)
				return;

			_issuePinpointPageViewModel = (IIssuePinpointPageViewModel)BindingContext;
			_isInitialized = true;

			_issuePinpointPageViewModel.ReloadViewModel(updateAfterDownload);
		}

		private double calculateImageScale(SKPaintSurfaceEventArgs args, SKBitmap image)
		{
			// Returns 1 when there is no image or it has zero size, which avoids dividing by zero.
			if (image == null || image.Width == 0 || image.Height == 0)
				return 1;

			double widthScale = (double)args.Info.Width / (double)image.Width;
			double heightScale = (double)args.Info.Height / (double)image.Height;

			return Math.Min(widthScale, heightScale);
		}

		/// <summary>
		/// Both the view model reload and the bitmap get this callback, so either can request a
		/// repaint.
		/// </summary>
		private void updateAfterDownload()
		{
			canvasView.InvalidateSurface();
		}
	}
}
