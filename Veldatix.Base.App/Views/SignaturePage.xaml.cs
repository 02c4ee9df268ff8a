/*
 * Code-behind for a signature-drawing page that is bound to a SignaturePageViewModel captured on
 * binding-context change. On appearing it restores the stored pad points. On disappearing it
 * writes the points and a Base64 PNG of the pad into the view model and runs its save command. On
 * Android the flyout swipe gesture is turned off in portrait while the page shows and turned back
 * on afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Veldatix.Base.App.Behaviors;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SignaturePad.Forms;
namespace Veldatix.Base.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignaturePage : SafeAreaContentPage
	{
		/// <summary>
		/// Assigned only when the binding context is a SignaturePageViewModel; any other context
		/// leaves the previous value.
		/// </summary>
		private SignaturePageViewModel _signaturePageVm;
		
		public SignaturePage()
		{
			InitializeComponent();
			setPadViewWidth();
			
			// Re-applied on every resize, so rotating the device re-fits the pad.
			SizeChanged += (sender, args) => { setPadViewWidth(); };
		}

        protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (this.BindingContext is SignaturePageViewModel viewModel)
            {
			    this._signaturePageVm = viewModel;
            }
		}
		
		private void onAppearing(object sender, EventArgs e)
		{
			_padView.Points = _signaturePageVm.SignaturePoints;
			
			if (Device.RuntimePlatform == Device.Android)
			{
				// Disabled only when the page is taller than wide.
				if (Application.Current.MainPage is FlyoutPage flyoutPage && Width < Height)
				{
					flyoutPage.IsGestureEnabled = false;
				}
			}
		}

		private async void onDisappearing(object sender, EventArgs e)
        {
            await this.saveSignature();
			
			if (Device.RuntimePlatform == Device.Android)
			{
				// Re-enabled whenever it is off, whether or not this page turned it off.
				if (Application.Current.MainPage is FlyoutPage flyoutPage && !flyoutPage.IsGestureEnabled)
				{
					flyoutPage.IsGestureEnabled = true;
				}
			}
		}
		
		private async Task saveSignature()
		{
			// Nothing is written back for read-only signatures, or when the signer fields are
			// visible and the email fails validation.
			if (!this._signaturePageVm.IsEditable)
				return;

			if (_signaturePageVm.AreSignerFieldsVisible && !_emailValidator.IsValid)
				return;

			_signaturePageVm.SignaturePoints = _padView.Points;
			_signaturePageVm.SignatureImage = await this.getBase64SignatureImage();
			_signaturePageVm.SaveSignatureCommand.Execute();
		}

		private async Task<string> getBase64SignatureImage()
		{
			Stream image;
			if (Device.RuntimePlatform == Device.iOS) {
				// On iOS the task is waited on synchronously; other platforms await it.
				image = _padView.GetImageStreamAsync(SignatureImageFormat.Png, true, true).Result;
			} else {
				image = await _padView.GetImageStreamAsync(SignatureImageFormat.Png, true, true);
			}
			byte[] imageBytes;
			if (image != null)
			{
				using (var memoryStream = new MemoryStream())
				{
					image.CopyTo(memoryStream);
					imageBytes = memoryStream.ToArray();
					image.Dispose();
				}
			}
			else
			{
				// A null stream encodes zero bytes.
				imageBytes = new byte[]{};
			}
			return Convert.ToBase64String(imageBytes);
		}

		private async void submitSignature(object sender, EventArgs e)
		{
			// On UWP the signature is saved here before navigating back.
			if(Device.RuntimePlatform == Device.UWP)
				await this.saveSignature();
			
			this._signaturePageVm.NavigateBackCommand.Execute();
		}
		
		private async void SaveClearedSignature(object sender, EventArgs e)
        {
			if(Device.RuntimePlatform == Device.UWP)
				await this.saveSignature();
        }
		
		private void setPadViewWidth()
        {
            // Uses the shorter side, e.g. a 400 by 700 page gives 400.
            _padView.WidthRequest = Width > Height ? Height : Width;
        }
	}
}
