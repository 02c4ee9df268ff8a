/*
 * Shared base for pages that capture a signature for a parent record whose id, ParentId, comes
 * from the SystemId navigation parameter. Initialize reads the edit flag and, when that id is
 * present, takes optional signer fields, loads the stored signature image and pen points from
 * their blobs and decides whether the drawing pad shows, then runs the InitializeChildMembers
 * hook. SaveSignatureCommand writes Base64Signature and SignaturePoints back to blobs found by
 * ParentId, runs the OnAfterSaveSignature hook and publishes SignatureSaved with true. Subclasses
 * supply Title and may use ParentId, NavigationService and BlobExtensionFactory.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class SignaturePageViewModelBase : NavigatedAwarePageViewModel, IInitialize
    {
        protected readonly INavigationService NavigationService;
        protected readonly IBlobExtensionFactory BlobExtensionFactory;

        /// <summary>
        /// Set only by Initialize when SystemId is passed; every signature and points lookup, and
        /// every new record, uses it as the key.
        /// </summary>
        protected Guid? ParentId;

        private readonly ISignatureRepository _signatureRepository;
        private readonly ISignaturePointsRepository _signaturePointsRepository;
        private byte[] _signature;
        private string _signer;
        private string _emailSigner;
        private bool _isEditable;
        private bool _isPadVisible;

        public abstract string Title { get; }

        public DelegateCommand SaveSignatureCommand { get; }
        public DelegateCommand NavigateBackCommand { get; }

        /// <summary>
        /// False here; subclasses override it to show the signer name and email inputs.
        /// </summary>
        public virtual bool AreSignerFieldsVisible => false;
        public bool IsEmailValid { get; set; }
        /// <summary>
        /// Base64 text of the drawn image, set from outside this class; saving writes an image
        /// record only when it is not null.
        /// </summary>
        public string Base64Signature { get; set; }
        public IEnumerable<Point> SignaturePoints { get; set; }

        public byte[] Signature
        {
            get => _signature;
            private set => SetProperty(ref _signature, value);
        }

        public string Signer
        {
            get => _signer;
            set => SetProperty(ref _signer, value);
        }

        public string EmailSigner
        {
            get => _emailSigner;
            set => SetProperty(ref _emailSigner, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            private set => SetProperty(ref _isEditable, value);
        }

        public bool IsPadVisible
        {
            get => _isPadVisible;
            private set => SetProperty(ref _isPadVisible, value);
        }

        public bool IsSubmitButtonVisible { get; }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                IsEditable = parameters.GetIsEditable();

                if (parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    ParentId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);

                    if (parameters.TryGetValue(NavigationParameterName.Signer.ToString(), out string signer))
                        Signer = signer;

                    if (parameters.TryGetValue(NavigationParameterName.EmailSigner.ToString(), out string emailSigner))
                        EmailSigner = emailSigner;

                    Signature = getSignatureFromBlob();
                    SignaturePoints = getSignaturePointsFromBlob();

                    // The pad is shown when no image is stored, or when an image and its points
                    // are both stored; it stays hidden only for an image without points, e.g. an
                    // image with zero stored points gives false.
                    IsPadVisible = Signature.IsNullOrEmpty() || !Signature.IsNullOrEmpty() && !SignaturePoints.IsNullOrEmpty();
                }

                // Runs after the base fields are loaded and also when SystemId was absent, so
                // overrides can't rely on ParentId being set.
                InitializeChildMembers(parameters);
            });
        }

        protected IViewModelEssentials Essentials { get; }

        protected SignaturePageViewModelBase(IViewModelEssentials viewModelEssentials,
                                             INavigationService navigationService,
                                             ISignatureRepository signatureRepository,
                                             ISignaturePointsRepository signaturePointsRepository,
                                             IBlobExtensionFactory blobExtensionFactory)
        {
            Essentials = viewModelEssentials;
            NavigationService = navigationService;

            _signatureRepository = signatureRepository;
            _signaturePointsRepository = signaturePointsRepository;
            BlobExtensionFactory = blobExtensionFactory;

            SaveSignatureCommand = viewModelEssentials.CommandFactory.CreateCommand(saveSignature);
            NavigateBackCommand = viewModelEssentials.CommandFactory.CreateCommand(navigateBack);
        }

        protected virtual void InitializeChildMembers(INavigationParameters parameters)
        {
        }

        protected virtual void OnAfterSaveSignature()
        {
        }

        /// <summary>
        /// Order is image blob, points blob, subclass hook, then the SignatureSaved event, so
        /// listeners run after both blobs and the hook's work are done.
        /// </summary>
        private void saveSignature()
        {
            saveSignatureToBlob();
            saveSignaturePointsToBlob();
            OnAfterSaveSignature();

            Essentials.EventAggregator.GetEvent<SignatureSaved>().Publish(true);
        }

        private void saveSignatureToBlob()
        {
            // A null image leaves any stored record untouched; an empty string is not skipped and
            // would be stored.
            if (Base64Signature == null)
                return;

            // One signature record per ParentId: a new one is inserted with a generated system id
            // and modification properties set, while an existing one is marked Updated and
            // modified before its blob is replaced.
            if (!_signatureRepository.TryGet(x => x.ParentId == ParentId, out var signature))
            {
                signature = new Signature { ParentId = ParentId };
                _signatureRepository.Insert(signature, Base.App.Model.Enums.InsertOptions.UpdateModificationProperties | Base.App.Model.Enums.InsertOptions.GenerateSystemId);
            }
            else
            {
                signature.ModificationStatus = Base.Shared.Model.Enums.ModificationStatus.Updated;
                _signatureRepository.Modify(signature, false);
            }

            var blobExtension = BlobExtensionFactory.GetBlobExtension(signature, _signatureRepository);
            // The blob holds the UTF-8 bytes of the base64 text, not the decoded image;
            // getSignatureFromBlob undoes both steps, so the text "QUJD" is stored as 4 bytes and
            // read back as 3 image bytes.
            blobExtension.UpdateBlob(Encoding.UTF8.GetBytes(Base64Signature));
        }

        private void saveSignaturePointsToBlob()
        {
            // No points means nothing is written, so an earlier points blob stays as it was.
            if (SignaturePoints.IsNullOrEmpty())
                return;

            // An existing points record is reused as is, with only its blob rewritten; a new one
            // is inserted with just a generated system id.
            if (!_signaturePointsRepository.TryGet(x => x.ParentId == ParentId, out var signaturePoints))
            {
                signaturePoints = new SignaturePoints { ParentId = ParentId };
                _signaturePointsRepository.Insert(signaturePoints, Base.App.Model.Enums.InsertOptions.GenerateSystemId);
            }

            var blobExtension = BlobExtensionFactory.GetBlobExtension(signaturePoints, _signaturePointsRepository);
            blobExtension.UpdateBlob(SignaturePoints.ToBase64Bytes());
        }

        private byte[] getSignatureFromBlob()
        {
            if (!_signatureRepository.TryGet(x => x.ParentId == ParentId, out var signature))
                return null;

            var blobExtension = BlobExtensionFactory.GetBlobExtension(signature, _signatureRepository);
            // Convert.FromBase64String throws FormatException if the stored text is not valid
            // base64, so the blob must hold what saveSignatureToBlob wrote.
            return Convert.FromBase64String(Encoding.UTF8.GetString(blobExtension.GetBlob()));
        }

        private IEnumerable<Point> getSignaturePointsFromBlob()
        {
            if (!_signaturePointsRepository.TryGet(x => x.ParentId == ParentId, out var signaturePoints))
                return new Point[0];

            var blobExtension = BlobExtensionFactory.GetBlobExtension(signaturePoints, _signaturePointsRepository);
            return blobExtension.GetBlob().FromBase64BytesToPoints();
        }

        private void navigateBack()
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() => NavigationService.GoBackAsync(new NavigationParameters()));
        }
    }
}
