/*
 * Pairs a checklist copy line view model with a string naming its maximum-length property.
 */
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;

namespace Veldatix.Torvalix.App.Views;

public record EntryDialogConfig(ChecklistCopyLineViewModel ViewModel, string MaxLengthProperty);
