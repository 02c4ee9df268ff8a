/*
 * Backs one application header. It maps the status enum to localized picker positions and hands a
 * number to a callback before opening details. It sorts applications by creation time, then by
 * number.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ApplicationViewModel : ComparableEntityViewModelBase<Application, ApplicationViewModel>, ISelectable
    {
        /// <summary>
        /// Supplies the translated status list and the mapping between status values and list
        /// positions.
        /// </summary>
        private readonly EnumDictionaryEntry<ApplicationStatusType> _applicationStatusTypes;
        private readonly Action<string> _onDetailsNavigated;

        public ApplicationViewModel(Application entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService, IApplicationRepository applicationRepository, IEnumDictionary enumDictionary, bool isEditable, Action<string> onDetailsNavigated) : base(entity, viewModelEssentials, navigationService, applicationRepository, UiExperience.ApplicationDetailsPage.ToString(), null, isEditable)
        {
            _applicationStatusTypes = enumDictionary.GetEntry<ApplicationStatusType>();
            _onDetailsNavigated = onDetailsNavigated;
        }

        public int StatusIndex
        {
            get => _applicationStatusTypes.IndexOf(Entity.Status);
            set
            {
                // A negative index, such as a picker with no selection, leaves the status
                // unchanged.
                if (value < 0) return;

                Entity.Status = _applicationStatusTypes[value];
                RaisePropertyChanged();
            }
        }

        public string[] StatusList => _applicationStatusTypes.Translations;


        public string StatusDescription => _applicationStatusTypes.Translations[StatusIndex];

        protected override Task NavigateToDetails()
        {
            // The callback gets No when Idx has a value, otherwise VendorNo.
            _onDetailsNavigated?.Invoke(Entity.Idx.HasValue ? Entity.No : Entity.VendorNo);

            NavigateToDetailsParameters.Add(NavigationParameterNameBase.Title, Entity.No);

            if (AppDevice.IsTablet())
            {
                base.NavigateToDetails();
            }
            return base.NavigateToDetails();
        }

        /// <summary>
        /// Returns true when a was created later, so newer applications sort first. Ties fall back
        /// to a descending ordinal comparison of No, with null treated as empty. For example, "A2"
        /// sorts before "A10" because '2' is greater than '1'.
        /// </summary>
        protected override bool ABeforeB(ApplicationViewModel a, ApplicationViewModel b)
        {
            var createdOn = DateTime.Compare(a.Entity.CreatedOn, b.Entity.CreatedOn);
            if (createdOn == 0)
            {
                return string.Compare(a.Entity.No ?? "", b.Entity.No ?? "", StringComparison.Ordinal) > 0;
            }
            return createdOn > 0;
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
