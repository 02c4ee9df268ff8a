/*
 * Multi-select popup page for plots that fills its list from the plots factory. It remembers the
 * document and checklist copy ids it was opened with and adds them to the parameters the base
 * class sends on, so the calling page keeps that context after the round trip.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Pickers;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
    public class PlotsPickerPopupPageViewModel : MultiselectPickerPageViewModel, IInitialize
    {

        /// <summary>
        /// Both ids stay null unless the matching key was present when the page was initialized.
        /// </summary>
        private Guid? _documentId;
        private Guid? _checklistCopyId;


        #region Constructors

        public PlotsPickerPopupPageViewModel(IPlotsPickerItemsFactory factory, INavigationService navigationService, ILoggedMethodRunner loggedMethodRunner)
            : base(factory, Veldatix.Torvalix.App.ViewModel.Pickers.ItemPickedMessage.Plots, navigationService, loggedMethodRunner)
        {
        }

        #endregion


        #region Method overrides

        /// <summary>
        /// Prism's IInitialize hook, run with the parameters the page was navigated to with. A key
        /// that is absent leaves its field untouched.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationParameterName.Document))
            {
                _documentId = parameters.GetValue<Guid?>(NavigationParameterName.Document);
            }

            if (parameters.ContainsKey(NavigationParameterName.ChecklistCopy))
            {
                _checklistCopyId = parameters.GetValue<Guid?>(NavigationParameterName.ChecklistCopy);
            }
        }

        /// <summary>
        /// Ids that are null or empty are not added. Each Add result is assigned back to
        /// parameters, so the returned object, not the argument, carries the extra ids.
        /// </summary>
        protected override INavigationParameters AddAdditionalParameters(INavigationParameters parameters)
        {
            if (!_documentId.IsNullOrEmpty())
            {
                parameters = parameters.Add(NavigationParameterName.Document, _documentId);
            }

            if (!_checklistCopyId.IsNullOrEmpty())
            {
                parameters = parameters.Add(NavigationParameterName.ChecklistCopy, _checklistCopyId);
            }


            return parameters;
        }

        #endregion
    }
}
