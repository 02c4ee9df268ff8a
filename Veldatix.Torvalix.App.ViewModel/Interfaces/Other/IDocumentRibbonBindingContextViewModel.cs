/*
 * Lets a documents ribbon bind to any view model that exposes its documents, a command to open
 * them and an event when one is added.
 */
using System;
using System.Collections.ObjectModel;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Prism.Commands;

namespace Veldatix.Torvalix.App.ViewModel.Interfaces.Other
{
    public interface IDocumentRibbonBindingContextViewModel
    {
        event EventHandler DocumentAdded;
        DelegateCommand NavigateToDocumentsCommand { get; }
        ObservableCollection<TorvalixDocumentViewModel> DocumentViewModels { get; }
    }
}
