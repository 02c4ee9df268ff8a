/*
 * Contract for building issue tab view models: a general one for issues linked to a target of any
 * LinkedToType, and a delivery-specific one.
 */
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories
{
    public interface IIssuesTabViewModelFactory
    {
        IssuesTabViewModel GetIssuesTabViewModel(INavigationService navigationService, Guid? projectId, LinkedToType linkedToType, Guid? linkedToId, bool isEditable, string title);
        /// <summary>
        /// Takes only a linked-to id; no link type or title is passed, unlike the general method
        /// above.
        /// </summary>
        DeliveryIssuesTabViewModel GetDeliveryIssuesTabViewModel(INavigationService navigationService, Guid? projectId, Guid? linkedToId, bool isEditable);
    }
}
