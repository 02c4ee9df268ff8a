/*
 * Hosts a signature pad whose strokes live in the bound view model. Appearing restores the saved
 * points into the pad. Disappearing saves the points and the email validity. If the pad is not
 * blank, it also saves a base64 PNG and runs the view model's save command. On Android with a
 * flyout root, the flyout swipe gesture is turned off while the page shows in portrait and turned
 * back on after saving. The pad and image widths follow the page's smaller dimension.
 */
using Veldatix.Base.App.Behaviors;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Point = Xamarin.Forms.Point;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePage : Base.App.Views.SafeAreaContentPage
    {
        /// <summary>
        /// Set only when the binding context is a SignaturePageViewModelBase, and dereferenced
        /// without a null check by the appearing and saving handlers.
        /// </summary>
        private SignaturePageViewModelBase _viewModel;
        public SignaturePage()
        {
            InitializeComponent();
            setPadViewWidth();
            setImageWith();

            // Runs again on every resize, so rotating from 400x800 to 800x400 keeps the request at
            // 400.
            SizeChanged += (object sender, EventArgs args) => { setPadViewWidth(); };
            SizeChanged += (object sender, EventArgs args) => { setImageWith(); };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is SignaturePageViewModelBase viewModel)
            {
                _viewModel = viewModel;
            }
        }

        private void onAppearing(object sender, EventArgs e)
        {
            _padView.Points = _viewModel.SignaturePoints;

            if (Device.RuntimePlatform == Device.Android)
            {
                // Gesture is disabled only when the page is taller than wide.
                if (Application.Current.MainPage is FlyoutPage && Width < Height)
                {
                    ((FlyoutPage)Application.Current.MainPage).IsGestureEnabled = false;
                }
            }
        }

        private async void onDisappearing(object sender, EventArgs e)
        {
            // Saving is awaited before the gesture is re-enabled.
            await saveSignature();

            if (Device.RuntimePlatform == Device.Android)
            {
                if (Application.Current.MainPage is FlyoutPage mainPage && !mainPage.IsGestureEnabled)
                {
                    mainPage.IsGestureEnabled = true;
                }
            }
        }

        private async Task saveSignature()
        {
            // Read-only view models skip validation, point capture and the save command entirely.
            if (!_viewModel.IsEditable)
            {
                return;
            }

            // Hidden signer fields make the email invalid regardless of the validator.
            _viewModel.IsEmailValid = _viewModel.AreSignerFieldsVisible && _emailValidator.IsValid;

            // An empty pad leaves previously stored points and signature untouched.
            if (_padView.Points.Any())
            {
                _viewModel.SignaturePoints = _padView.Points;
            }

            if (!_padView.IsBlank)
            {
                _viewModel.Base64Signature = await getBase64Signature();
            }

            _viewModel.SaveSignatureCommand.Execute();
        }

        private async Task<string> getBase64Signature()
        {
            Stream signatureStream;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // iOS works only synchronously 
                signatureStream = _padView.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png, true, true).Result;
            }
            else
            {
                signatureStream = await _padView.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png, true, true);
            }

            byte[] array;
            using (var mem = new MemoryStream())
            {
                // The whole PNG is buffered before the source stream is disposed.
                signatureStream.CopyTo(mem);
                array = mem.ToArray();
                signatureStream.Dispose();
            }

            return Convert.ToBase64String(array);
        }

        private void setPadViewWidth()
        {
            // Uses the smaller side, so 600x900 gives 600.
            _padView.WidthRequest = Width > Height ? Height : Width;
        }

        private void setImageWith()
        {
            _image.WidthRequest = Width > Height ? Height : Width;
        }
    }
}
