/*
 * Wraps a delivery for list display, sorting and navigation to its details page. The plot number
 * given at construction is combined with the delivery number into a "plot - delivery" label.
 * Before navigating, that label goes to the optional callback and becomes the page title, and the
 * project id is added to the shared parameters. Deliveries are ordered by an ordinal comparison of
 * their numbers.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Navigation;
using Veldatix.Torvalix.App.Service.Other;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class DeliveryViewModel : ComparableEntityViewModelBase<Delivery, DeliveryViewModel>, ISelectable
    {
        private readonly string _plotNo;
        private readonly Action<string> _onDetailsNavigated;

        public DeliveryViewModel(
            Delivery entity,
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IDeliveryRepository deliveryRepository,
            string plotNo,
            bool isEditable,
            Action<string> onDetailsNavigated)
            : base(
                entity,
                viewModelEssentials,
                navigationService,
                deliveryRepository,
                UiExperience.DeliveryDetailsPage.ToString(),
                null,
                isEditable)
        {
            _plotNo = plotNo;
            _onDetailsNavigated = onDetailsNavigated;
        }

        protected override Task NavigateToDetails()
        {
            // Example: plot "P3" and delivery "12" give "P3 - 12"; a null callback is skipped.
            _onDetailsNavigated?.Invoke($"{_plotNo} - {Entity.No}");
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, $"{_plotNo} - {Entity.No}")
                .Add(NavigationParameterName.Project, Entity.ProjectId);

            if (AppDevice.IsTablet())
            {
                base.NavigateToDetails();
            }

            return base.NavigateToDetails();
        }

        /// <summary>
        /// Ordinal comparison is case-sensitive and character-by-character, so "10" sorts before
        /// "9" because '1' precedes '9'.
        /// </summary>
        protected override bool ABeforeB(DeliveryViewModel a, DeliveryViewModel b)
        {
            return string.Compare(a.Entity.No, b.Entity.No, StringComparison.Ordinal) < 0;
        }

        #region ISelectable implementation

        /// <summary>
        /// Explicit interface implementation that forwards to the base IsExpanded state.
        /// </summary>
        bool ISelectable.IsExpanded
        {
            get => base.IsExpanded;
            set => base.IsExpanded = value;
        }

        #endregion
    }
}
