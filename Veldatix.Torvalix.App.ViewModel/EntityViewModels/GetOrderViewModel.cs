/*
 * Wraps an order for lists and detail pages, exposing its status through a picker index backed by
 * the status enum dictionary. Deletion is gated by IsDeleteAllowed, and a callback receives the
 * deleted entity's Idx. Opening details first reports the order number to a callback and adds it
 * as the page title. ABeforeB orders orders newest first.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class GetOrderViewModel : ComparableEntityViewModelBase<GetOrder, GetOrderViewModel>, ISelectable
    {
        private readonly EnumDictionaryEntry<GetOrderStatusType> _getOrderStatusTypes;
        private readonly Action<string> _onDetailsNavigated;
        private bool _isDeleteAllowed;

        public GetOrderViewModel(GetOrder entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IGetOrderRepository getOrderRepository, IEnumDictionary enumDictionary, bool isEditable,
            Action<int?> onAfterDeleteAction, Action<string> onDetailsNavigated)
            : base(entity, viewModelEssentials, navigationService, getOrderRepository, UiExperience.GetOrderDetailsPage.ToString(), onAfterDeleteAction, isEditable)
        {
            _getOrderStatusTypes = enumDictionary.GetEntry<GetOrderStatusType>();
            _onDetailsNavigated = onDetailsNavigated;
        }

        /// <summary>
        /// Negative indexes, such as a cleared picker, are ignored, so Status is only ever set to a
        /// dictionary value.
        /// </summary>
        public int StatusIndex
        {
            get { return _getOrderStatusTypes.IndexOf(Entity.Status); }
            set
            {
                if (value < 0)
                    return;

                Entity.Status = _getOrderStatusTypes[value];
                RaisePropertyChanged(nameof(StatusIndex));
            }
        }

        public string[] StatusList => _getOrderStatusTypes.Translations;

        public string StatusDescription => _getOrderStatusTypes.Translations[StatusIndex];

        public bool IsDeleteAllowed
        {
            get => _isDeleteAllowed;
            set => SetProperty(ref _isDeleteAllowed, value);
        }

        protected override bool CanExecuteDelete()
        {
            return IsDeleteAllowed;
        }

        /// <summary>
        /// Checks the flag again here, so a direct call cannot bypass CanExecuteDelete. It deletes
        /// through the order repository interface and then reports the deleted entity's Idx.
        /// </summary>
        protected override void DeleteEntity()
        {
            if (!IsDeleteAllowed)
                return;

            var repository = EntityRepository as IGetOrderRepository;

            repository.Delete(Entity, true);
            OnAfterDeleteAction?.Invoke(Entity.Idx);
        }

        /// <summary>
        /// The Title parameter must be added before the base call, which performs the navigation
        /// with NavigateToDetailsParameters.
        /// </summary>
        protected override async System.Threading.Tasks.Task NavigateToDetails()
        {
            _onDetailsNavigated?.Invoke(Entity.No);
            NavigateToDetailsParameters.Add(NavigationParameterNameBase.Title, Entity.No);

            await base.NavigateToDetails();
        }

        /// <summary>
        /// Returns true when a should come first. A later OrderDate wins, and on equal dates the
        /// ordinally greater No wins, with a null No treated as "". For example, "B2" precedes
        /// "B10" because '2' is greater than '1'.
        /// </summary>
        protected override bool ABeforeB(GetOrderViewModel a, GetOrderViewModel b)
        {
            var dateCompare = DateTime.Compare(a.Entity.OrderDate, b.Entity.OrderDate);
            return dateCompare == 0 ? string.Compare(a.Entity.No ?? "", b.Entity.No ?? "", StringComparison.Ordinal) > 0 : dateCompare > 0;
        }

        /// <summary>
        /// Explicit ISelectable implementation that forwards to the base IsExpanded property.
        /// </summary>
        bool ISelectable.IsExpanded
        {
            get { return IsExpanded; }
            set { IsExpanded = value; }
        }
    }
}
