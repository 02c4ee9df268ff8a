/*
 * Popup view model that builds an extra receipt from an application line and hands it to the main
 * replicator. Initialize reads the line id from the navigation parameters, loads that line and the
 * application that owns it, and copies project, line id, description and unit of measure onto the
 * ExtraReceipt created in the constructor. It then enables either the amount or the quantity
 * input, depending on the application's AmountsOnly flag. The bound inputs fill in the rest, and
 * AddCommand passes the receipt on, shows a toast and closes the popup.
 */
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Globalization;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ExtraReceiptCreationPopupPageViewModel : PopupBasePageViewModel, IInitialize
    {
        #region members

        private readonly IApplicationRepository _applicationRepository;
        private readonly IApplicationLineRepository _applicationLineRepository;
        private readonly IAppMainReplicator _appMainReplicator;
        private readonly ILocalize _localize;

        /// <summary>
        /// Loaded in Initialize so its AmountsOnly flag can pick which input is enabled.
        /// </summary>
        private Application _application;

        private ExtraReceipt _extraReceipt;
        /// <summary>
        /// Both flags stay false until Initialize runs; after that, exactly one of them is true.
        /// </summary>
        private bool _amountEnabled;
        private bool _quantityEnabled;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion

        #region ctors

        public ExtraReceiptCreationPopupPageViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IApplicationRepository applicationRepository,
            IApplicationLineRepository applicationLineRepository,
            IAppMainReplicator appMainReplicator, ILocalize localize)
            : base(viewModelEssentials, navigationService)
        {
            _applicationRepository = applicationRepository;
            _applicationLineRepository = applicationLineRepository;
            _appMainReplicator = appMainReplicator;
            _localize = localize;

            // The receipt is created here so that bindings, including the AmountInCurrency getter
            // that dereferences it, have a target before Initialize fills it in.
            ExtraReceipt = new ExtraReceipt();

            AddCommand = viewModelEssentials.CommandFactory.CreateCommand(addExtraReceipt);
        }

        #endregion

        #region commands

        public DelegateCommand AddCommand { get; }

        #endregion

        #region properties

        public override string Title => _res.ExtraReceipt;

        public ExtraReceipt ExtraReceipt
        {
            get => _extraReceipt;
            private set => SetProperty(ref _extraReceipt, value);
        }
        /// <summary>
        /// The getter formats the stored decimal with ToCurrency. The setter parses with
        /// NumberStyles.Any under the region culture, so currency symbols and group separators are
        /// accepted. If the text does not parse, Amount keeps its previous value rather than being
        /// cleared. The setter raises no change notification for this property itself.
        /// </summary>
        public string AmountInCurrency
        {
            get => ExtraReceipt.Amount.ToCurrency();
            set
            {
                if (decimal.TryParse(value, NumberStyles.Any, _localize.RegionCultureInfo, out var amount))
                    ExtraReceipt.Amount = amount;
            }
        }

        public bool AmountEnabled
        {
            get => _amountEnabled;
            private set => SetProperty(ref _amountEnabled, value);
        }
        public bool QuantityEnabled
        {
            get => _quantityEnabled;
            private set => SetProperty(ref _quantityEnabled, value);
        }

        #endregion

        #region methods

        public void Initialize(INavigationParameters parameters) =>
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without a SystemId the popup stays open on a blank receipt with both inputs
                // disabled.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                    return;

                // The line's ApplicationId is then used to fetch the owning application.
                var applicationLine = _applicationLineRepository.GetById(parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId));
                _application = _applicationRepository.GetById(applicationLine.ApplicationId);

                ExtraReceipt.ProjectId = applicationLine.ProjectId;
                ExtraReceipt.ApplicationLineId = applicationLine.SystemId;
                ExtraReceipt.Description = applicationLine.Description;
                ExtraReceipt.UnitOfMeasure = applicationLine.UnitOfMeasure;

                // Amounts-only applications take an amount and hide quantity entry; all others
                // take a quantity.
                AmountEnabled = _application.AmountsOnly;
                QuantityEnabled = !_application.AmountsOnly;
            });

        /// <summary>
        /// The receipt is handed over without any validation here. Because the toast and the back
        /// navigation come after the replicator call, they only run once AddExtraReceipt has
        /// returned.
        /// </summary>
        private void addExtraReceipt()
        {
            _appMainReplicator.AddExtraReceipt(ExtraReceipt);
            Essentials.NotificationService.ShowToastMessage(_res.msgExtraReceiptIsAdded);
            NavigateBackCommand.Execute();
        }
        #endregion
    }
}
