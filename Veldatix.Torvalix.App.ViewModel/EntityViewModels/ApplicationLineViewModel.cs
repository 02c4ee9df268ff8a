/*
 * Backs one application line in either amount mode or quantity mode, fixed at construction. The
 * constructor works out the open remainder (ordered minus received). When the line is editable,
 * direct-receipt and unmodified, it prefills the to-receive field with that remainder. Text typed
 * into the to-receive fields is parsed with the region culture by setValue, and the UseOpen toggle
 * locks or unlocks manual entry. Changes go back to the repository through save. On tablets,
 * opening details publishes an event instead of using base navigation.
 */
using System.Globalization;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ApplicationLineViewModel : ComparableEntityViewModelBase<ApplicationLine, ApplicationLineViewModel>, ISelectable
    {
        private readonly ILocalize _localize;
        /// <summary>
        /// Picks amount fields or quantity fields for the object's whole life; QuantitiesVisible
        /// and AmountsVisible read it.
        /// </summary>
        private readonly bool _amountsOnly;
        /// <summary>
        /// These two flags record only whether UseOpen allows manual entry; the public getters also
        /// require IsEditable.
        /// </summary>
        private bool _isQuantityToReceiveEditable;
        private bool _isAmountToReceiveEditable;

        public ApplicationLineViewModel(ApplicationLine entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IApplicationLineRepository applicationLineRepository, ILocalize localize, bool amountsOnly, bool isEditable) : base(entity, viewModelEssentials, navigationService, applicationLineRepository, UiExperience.ApplicationLineDetailsPage.ToString(), null, isEditable)
        {
            _localize = localize;
            _amountsOnly = amountsOnly;

            if (_amountsOnly)
            {
                // For example, Amount 100 and AmountReceived 40 give an OpenAmount of 60.
                OpenAmount = Entity.Amount - Entity.AmountReceived;
                IsAmountToReceiveEditable = !Entity.UseOpen;
                if (IsEditable && Entity.DirectReceipt && Entity.ModificationStatus == ModificationStatus.None)
                {
                    // Assigning through the property sends the text back through setValue, so a
                    // value that differs is stored and saved during construction.
                    AmountToReceiveInCurrency = OpenAmount.HasValue ? OpenAmount.Value.ToString(_localize.RegionCultureInfo) : null;
                }
            }
            else
            {
                OpenQuantity = Entity.Quantity - Entity.QuantityReceived;
                IsQuantityToReceiveEditable = !Entity.UseOpen;
                if (IsEditable && Entity.DirectReceipt && Entity.ModificationStatus == ModificationStatus.None)
                {
                    QuantityToReceive = OpenQuantity.HasValue ? OpenQuantity.Value.ToString(_localize.RegionCultureInfo) : null;
                }
            }
        }

        public bool UseOpen
        {
            get => Entity.UseOpen;

            set
            {
                // Returns early so a binding that writes back the same value causes no extra save.
                if (Entity.UseOpen == value) return;

                if (_amountsOnly)
                {
                    IsAmountToReceiveEditable = !value;
                    // Turning UseOpen on copies the open value; turning it off assigns an empty
                    // string, which setValue turns into clearing the stored value. setValue raises
                    // no notification, so it is raised here.
                    AmountToReceiveInCurrency = value ? (OpenAmount.HasValue ? OpenAmount.Value.ToString(_localize.RegionCultureInfo) : null) : string.Empty;
                    RaisePropertyChanged(nameof(AmountToReceiveInCurrency));
                }
                else
                {
                    IsQuantityToReceiveEditable = !value;
                    QuantityToReceive = value ? (OpenQuantity.HasValue ? OpenQuantity.Value.ToString(_localize.RegionCultureInfo) : null) : string.Empty;
                    RaisePropertyChanged(nameof(QuantityToReceive));
                }
                // The flag is set after the field update, which may already have saved once; the
                // save below persists the flag too.
                Entity.UseOpen = value;
                save();
            }
        }


        public decimal? OpenQuantity { get; private set; }

        public string QuantityToReceive
        {
            // Returns an empty string when nothing is stored; otherwise the value formatted in the
            // region culture.
            get => Entity.QuantityToReceive == null ? string.Empty : Entity.QuantityToReceive.HasValue ? Entity.QuantityToReceive.Value.ToString(_localize.RegionCultureInfo) : null;
            set { setValue(Entity.QuantityToReceive, x => { Entity.QuantityToReceive = x; }, value); }
        }


        public decimal? OpenAmount { get; private set; }

        public string AmountToReceiveInCurrency
        {
            // Display goes through ToCurrency, while input is parsed by setValue with the region
            // culture.
            get => Entity.AmountToReceive.ToCurrency();
            set {setValue(Entity.AmountToReceive, x => { Entity.AmountToReceive = x; }, value); }
        }


        public bool QuantitiesVisible => !_amountsOnly;

        public bool AmountsVisible => _amountsOnly;

        public bool IsQuantityToReceiveEditable
        {
            get => _isQuantityToReceiveEditable && IsEditable;
            private set => SetProperty(ref _isQuantityToReceiveEditable, value);
        }

        public bool IsAmountToReceiveEditable
        {
            get => _isAmountToReceiveEditable && IsEditable;
            private set => SetProperty(ref _isAmountToReceiveEditable, value);
        }


        protected override Task NavigateToDetails()
        {
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, Entity.Description)
                .Add(NavigationParameterName.Project, Entity.ProjectId);

            // On tablets the SystemId is added and a forward request is published with these
            // parameters, returning a completed task instead of calling base navigation.
            if (AppDevice.IsTablet())
            {
                NavigateToDetailsParameters
                    .Add(NavigationParameterNameBase.SystemId, Entity.SystemId);
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(new NavigationInfo()
                {
                    UiExperience = UiExperience.ApplicationLineDetailsPage.ToString(),
                    Parameters = NavigateToDetailsParameters
                });
                return Task.FromResult(true);
            }
            else
            {
                return base.NavigateToDetails();
            }
        }

        /// <summary>
        /// Blank input clears a stored value and saves; blank input with nothing stored does
        /// nothing. Unparseable text is ignored and the old value kept. A parsed value is stored
        /// and saved only when it differs. NumberStyles.Any accepts thousands separators and
        /// currency symbols; for example, "1,5" in a comma-decimal culture gives 1.5.
        /// </summary>
        private void setValue(decimal? currentValue, System.Action<decimal?> setter, string value)
        {
            if (string.IsNullOrWhiteSpace(value) && currentValue.HasValue)
            {
                setter(null);
                save();
                return;
            }

            if (decimal.TryParse(value, NumberStyles.Any, _localize.RegionCultureInfo, out decimal d))
            {
                if (currentValue != d)
                {
                    setter(d);
                    save();
                }
            }
        }

        private void save()
        {
            // Modifies only when an entity with this SystemId is found in the repository;
            // otherwise the edit stays in memory.
            if (EntityRepository.TryGetById(Entity.SystemId, out var entity))
            {
                EntityRepository.Modify(Entity, true);
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the base IsExpanded.
        /// </summary>
        bool ISelectable.IsExpanded
        {
            get => IsExpanded;
            set => IsExpanded = value;
        }
    }
}
