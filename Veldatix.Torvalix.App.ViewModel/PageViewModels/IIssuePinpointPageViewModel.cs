/*
 * Contract for an issue pinpoint page: it exposes a title, a document view model, its usage and
 * pinpoints, and accepts position updates, issue navigation and reloads.
 */
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using System;
using Veldatix.Torvalix.App.Model.Models;
using System.Collections.Generic;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public interface IIssuePinpointPageViewModel
    {
        string Title { get; }
        bool HasPinpoint { get; }
        TorvalixDocumentViewModel DocumentViewModel { get; }
        DocumentUsage DocumentUsage { get; }
        IEnumerable<Pinpoint> Pinpoints { get; }

        /// <summary>
        /// Takes decimal coordinates, while NavigateToIssue takes floats, so callers convert
        /// between the two.
        /// </summary>
        void UpdatePinpointPositionInDatabase(decimal x, decimal y, Action invalidateBitmap);
        void NavigateToIssue(float x, float y, float aperture);
        void ReloadViewModel(Action onAfterDownloadAction);
    }
}
