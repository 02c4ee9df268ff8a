/*
 * Backs an abstract page for capturing a signature tied to a parent record by Guid. Initialize
 * reads the editability flag and the parent id, then loads any stored stroke points. Saving writes
 * the rendered image text and the points into blobs attached to a Signature record and a
 * SignaturePoints record with that ParentId, creating each record on first save. Subclasses supply
 * the Title, can show signer fields, and can extend initialization and saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public abstract class SignaturePageViewModel : BindableBase, IInitialize
    {
        private readonly ISignatureRepository _signatureRepository;
        private readonly ISignaturePointsRepository _signaturePointsRepository;
        private readonly IViewModelEssentials _essentials;
        protected readonly IBlobExtensionFactory BlobExtensionFactory;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Key shared by the Signature and SignaturePoints records of this page. It is only set
        /// when the SystemId parameter is present.
        /// </summary>
        protected Guid? ParentId;
        private string _signer;
        private string _emailSigner;
        private bool _isEditable;

        protected SignaturePageViewModel(IViewModelEssentials essentials, IBlobExtensionFactory blobExtensionFactory, ISignatureRepository signatureRepository, ISignaturePointsRepository signaturePointsRepository, INavigationService navigationService)
        {
            _essentials = essentials;
            BlobExtensionFactory = blobExtensionFactory;
            _signatureRepository = signatureRepository;
            _signaturePointsRepository = signaturePointsRepository;
            _navigationService = navigationService;
            SaveSignatureCommand = essentials.CommandFactory.CreateCommand(SaveSignature);
            NavigateBackCommand = essentials.CommandFactory.CreateAwaitedCommand(navigateBack);
            // The submit button is shown only when running on UWP.
            IsSubmitButtonVisible = essentials.DeviceService.IsUWP();
        }

        public virtual bool AreSignerFieldsVisible => false;

        public DelegateCommand SaveSignatureCommand { get; set; }

        public DelegateCommand NavigateBackCommand { get; }

        public string SignatureImage { get; set; }

        /// <summary>
        /// Filled from storage in Initialize and written back by SaveSignature, so the encoding and
        /// decoding must stay matched.
        /// </summary>
        public IEnumerable<Point> SignaturePoints { get; set; }

        /// <summary>
        /// A change notification is raised only for non-null values, so assigning null updates the
        /// field without telling the view.
        /// </summary>
        public string Signer
        {
            get => _signer;
            set
            {
                _signer = value;
                if (value != null)
                {
                    RaisePropertyChanged(nameof(Signer));
                }
            }
        }

        public string EmailSigner
        {
            get => _emailSigner;
            set
            {
                _emailSigner = value;
                if (value != null)
                {
                    RaisePropertyChanged(nameof(EmailSigner));
                }
            }
        }

        public abstract string Title { get; }

        public bool IsEditable
        {
            get => _isEditable;
            private set => SetProperty(ref _isEditable, value);
        }
        
        public bool IsSubmitButtonVisible { get; }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                IsEditable = parameters.GetIsEditable();
                if (parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                {
                    ParentId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                    // Without a SystemId, the points stay unset and ParentId stays null.
                    SignaturePoints = getSignaturePointsFromBlob();
                }
                // Runs after the base fields are set and inside the same logged try/catch, so a
                // subclass can rely on ParentId.
                InitializeChildMembers(parameters);
            });
        }

        protected virtual void InitializeChildMembers(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Writes the image blob first and the points blob second. Overrides that add work can call
        /// the base method to keep both writes.
        /// </summary>
        protected virtual void SaveSignature()
        {
            saveSignatureBlob();
            saveSignaturePointsToBlob();
        }

        private void saveSignatureBlob()
        {
            // If several signatures share the ParentId, the first one found is reused.
            var signature = _signatureRepository.FindSet(x => x.ParentId == ParentId).FirstOrDefault();
            if (signature == null)
            {
                signature = new Signature { ParentId = ParentId };
                // A missing record is inserted before its blob is written, so later saves find it
                // and reuse it instead of adding another.
                _signatureRepository.Insert(signature, InsertOptions.UpdateIdx);
            }

            var blob = BlobExtensionFactory.GetBlobExtension(signature, _signatureRepository);
            // The image is stored as the UTF-8 bytes of its string form.
            blob.UpdateBlob(Encoding.UTF8.GetBytes(SignatureImage));
        }

        private void saveSignaturePointsToBlob()
        {
            var signaturePoints = _signaturePointsRepository.FindSet(x => x.ParentId == ParentId).FirstOrDefault();
            if (signaturePoints == null)
            {
                signaturePoints = new SignaturePoints { ParentId = ParentId };
                // Follows the same insert-on-first-save rule as the signature record, keyed by the
                // same ParentId.
                _signaturePointsRepository.Insert(signaturePoints, InsertOptions.UpdateIdx);
            }

            var blob = BlobExtensionFactory.GetBlobExtension(signaturePoints, _signaturePointsRepository);
            // Encoded with ToBase64Bytes, which getSignaturePointsFromBlob decodes with
            // FromBase64BytesToPoints.
            blob.UpdateBlob(SignaturePoints.ToBase64Bytes());
        }

        private IEnumerable<Point> getSignaturePointsFromBlob()
        {
            var signaturePoints = _signaturePointsRepository.FindSet(x => x.ParentId == ParentId).FirstOrDefault();
            if (signaturePoints == null)
            {
                // When nothing has been saved yet for this parent, an empty sequence is returned
                // rather than null.
                return new Point[] { };
            }

            var blob = BlobExtensionFactory.GetBlobExtension(signaturePoints, _signaturePointsRepository);

            return blob.GetBlob().FromBase64BytesToPoints();
        }

        private Task navigateBack()
        {
            // Goes back with empty parameters, and any failure is handled by the logged runner.
            return _essentials.LoggedMethodRunner.TryCatchMethodAsync(() => _navigationService.GoBackAsync(new NavigationParameters()));
        }
    }
}
