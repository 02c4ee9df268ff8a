/*
 * Signature page for this app; it only supplies the localized page title. Storing the signature
 * and its points is left to SignaturePageViewModelBase, which receives all the injected
 * repositories and the blob extension factory.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public sealed class SignaturePageViewModel : SignaturePageViewModelBase
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public SignaturePageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            ISignatureRepository signatureRepository, ISignaturePointsRepository signaturePointsRepository, IBlobExtensionFactory blobExtensionFactory)

            : base(viewModelEssentials, navigationService, signatureRepository, signaturePointsRepository, blobExtensionFactory)
        {
        }

        /// <summary>
        /// Read from the shared embedded resources instance each time the property is accessed.
        /// </summary>
        public override string Title => _res.Signature;
    }
}
