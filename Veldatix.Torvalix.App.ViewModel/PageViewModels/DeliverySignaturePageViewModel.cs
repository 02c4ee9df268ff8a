/*
 * Reuses the shared signature page for deliveries, changing only the page title and whether the
 * signer fields are shown.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class DeliverySignaturePageViewModel : SignaturePageViewModelBase
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public DeliverySignaturePageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService, ISignatureRepository signatureRepository,
            ISignaturePointsRepository signaturePointsRepository, IBlobExtensionFactory blobExtensionFactory)
            : base(viewModelEssentials, navigationService, signatureRepository, signaturePointsRepository, blobExtensionFactory) { }

        /// <summary>
        /// The title comes from the embedded localized resources.
        /// </summary>
        public override string Title => _res.Signature;

        /// <summary>
        /// Always false, so this page reports the signer fields as hidden.
        /// </summary>
        public override bool AreSignerFieldsVisible => false;
    }
}
