/*
 * Builds the single-select list of responsible persons for one project read from the navigation
 * context, optionally with a none entry supplied by the base class. fabricatePickerItem formats
 * each person for display and for search.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class ResponsiblePersonPickerItemsFactory : PickerItemsFactory, IResponsiblePersonPickerItemsFactory
    {
        #region Private variables

        private readonly IResponsiblePersonRepository _responsiblePersonRepository;

        #endregion


        #region Constructors

        public ResponsiblePersonPickerItemsFactory(IResponsiblePersonRepository responsiblePersonRepository)
        {
            _responsiblePersonRepository = responsiblePersonRepository;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Gets the picker items within Task asunchronously.
        /// </summary>
        /// <returns>Picker items.</returns>
        public override async Task<IEnumerable<PickerItem>> GetPickerItemsAsync(INavigationParameters contextParameters = null)
        {
            var projectId = contextParameters.RequireValue<Guid?>(NavigationParameterName.Project);

            // Only persons of the context project are listed, and each is mapped straight to a
            // PickerItem.
            var pickerItems = _responsiblePersonRepository
                .FindSet(x => x.ProjectId == projectId)
                .ToPickerItems<ResponsiblePerson, PickerItem>(fabricatePickerItem);
            // GetIncludeNone on the context decides whether the base class's none entry is added.
            // Without it, the list holds only real persons.
            pickerItems = contextParameters.GetIncludeNone()
                ? AddNonePickerItem(pickerItems)
                : pickerItems;

            return await pickerItems.AsTask();
        }

        #endregion

        private PickerItem fabricatePickerItem(ResponsiblePerson e)
        {
            // Description joins name and subcontractor with ", " only when a subcontractor is set:
            // Name "A" with SubcontractorName "B" gives "A, B", and with SubcontractorName null
            // gives "A". Search covers number, name and subcontractor, unlike the plot and project
            // pickers.
            var pickerItem = new PickerItem
            {
                Idx = e.Idx,
                Code = e.No,
                AdditionalCode = string.Empty,
                Description = e.Name + (string.IsNullOrEmpty(e.SubcontractorName) ? "" : ", ") + e.SubcontractorName,
                SearchDescription = this.CreateSearchDescription(e.No, e.Name, e.SubcontractorName)
            };
            return pickerItem;
        }
    }
}
