/*
 * Shows a row of document thumbnails that open their document when tapped. The constructor keeps
 * only the layout for the current platform. The first time a binding context of the expected type
 * arrives, iOS builds the thumbnail row right away and subscribes to document additions. Each
 * addition rebuilds the row and then asks the hosting cell to resize.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentRibbonView : StackLayout
    {
        /// <summary>
        /// Caps the row at four thumbnails; fewer appear when the view model holds fewer documents.
        /// </summary>
        private readonly int _maxThumbnailsPossible = 4;
        private bool _isInitialized;
        private IDocumentRibbonBindingContextViewModel _viewModel;
        public DocumentRibbonView()
        {
            InitializeComponent();
            // iOS removes the Android layout and other platforms remove the iOS layout, so one
            // layout stays as a child.
            Children.Remove(Device.RuntimePlatform == Device.iOS ? _droidLayout : _iosLayout);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The flag limits setup to one pass, so later context changes neither resubscribe nor
            // replace _viewModel.
            if (BindingContext == null || _isInitialized)
                return;

            _viewModel = BindingContext as IDocumentRibbonBindingContextViewModel;
            if (_viewModel == null)
                return;

            if (Device.RuntimePlatform == Device.iOS)
            {
                _viewModel.DocumentAdded += addThumbnails;
                addThumbnails(this, EventArgs.Empty);
            }

            _isInitialized = true;
        }

        private void addThumbnails(object sender, EventArgs args)
        {
            // Clearing first lets every rebuild show just the first documents without stacking
            // duplicate images.
            _thumbnailViewParent.Children.Clear();
            for (var i = 0; i < _maxThumbnailsPossible && i < _viewModel.DocumentViewModels.Count; i++)
            {
                TorvalixDocumentViewModel document = _viewModel.DocumentViewModels[i];
                var imageControl = new Image
                {
                    Source = document.ThumbNail,
                    HeightRequest = 70,
                    WidthRequest = 70,
                    Margin = new Thickness(0, 5, 5, 5),
                    Aspect = Aspect.AspectFill
                };
                // Tapping runs that document's own OpenDocument command.
                var gestureRec = new TapGestureRecognizer { Command = document.OpenDocument };
                imageControl.GestureRecognizers.Add(gestureRec);
                _thumbnailViewParent.Children.Add(imageControl);
            }
            ((ViewCell)Parent.Parent).ForceUpdateSize();
        }
    }
}
