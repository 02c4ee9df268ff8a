/*
 * Shows the documents tab for one plot, passing the plot id, edit flag and the Plot page type to
 * the grouped-documents base class and setting up its two document groups. The base constructor
 * runs first, so Parent is already available when this body copies the project id from it. On
 * tablets the document list is loaded at once, from the constructor.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
  /// <summary>
  /// Closes the generic base over Plot and IPlotRepository, so the parent item for the documents is
  /// looked up as a Plot.
  /// </summary>
  public sealed class PlotDocumentsTabViewModel : GroupedDocumentsTabViewModel<
    Plot,
    IPlotRepository
  >
  {
    /// <summary>
    /// Shared localized strings, used here only for the two group headings.
    /// </summary>
    private readonly EmbeddedResources _res = EmbeddedResources.Instance;

    public PlotDocumentsTabViewModel(IViewModelEssentials viewModelEssentials,
      INavigationService navigationService, ITorvalixDocumentRepository documentRepository,
      IDocumentLinkRepository documentLinkRepository, IPlotRepository plotRepository,
      IUserSettingsRepository userSettingsRepository, Lazy<IDocumentReplicator> documentReplicator,
      IMessageQueueChecker messageQueueChecker, ITorvalixDocumentViewModelFactory documentViewModelFactory,
      IPhotoService photoService, IDocumentFilterService documentFilterService,
      IEventSubscriber eventSubscriber, Guid? plotId, bool isEditable) : base(viewModelEssentials,
      navigationService, documentRepository, documentLinkRepository, plotRepository, userSettingsRepository,
      documentReplicator, messageQueueChecker, documentViewModelFactory, photoService, documentFilterService,
      eventSubscriber, AppPageType.Plot, null, plotId, isEditable)
    {
      // Copies the project id from the parent plot. This relies on Parent having been set up by
      // the base constructor, which finishes before this line runs.
      ProjectId = Parent.ProjectId;
      // Only the headings of the two groups are set here; which documents go into each group is
      // not decided here.
      DocumentGroupA = new DocumentGroup(_res.Backoffice);
      DocumentGroupB = new DocumentGroup(_res.Local);
      // On other device types this constructor does not reload the documents.
      if (AppDevice.IsTablet()) ReloadDocumentViewModels();
    }

    /// <summary>
    /// Fully qualified names keep the Base return type and the Torvalix value apart.
    /// </summary>
    protected override Veldatix.Base.App.Model.Enums.DocumentParentType DocumentParentType =>
      Veldatix.Torvalix.App.Model.Enums.DocumentParentType.Plot;
  }
}
