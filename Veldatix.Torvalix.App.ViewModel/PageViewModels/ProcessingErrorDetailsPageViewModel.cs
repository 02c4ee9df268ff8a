/*
 * Shows one processing error and resolves it by undoing the local change it refers to, then
 * deleting the error record and going back. Initialize looks up the error by the Idx navigation
 * parameter and wraps it in a view model, which ResolveCommand then relies on. resolve branches on
 * the error's table, using the correlation id to find the affected data. Settlement and extension
 * lines are deleted. Application lines, either the single line or every line of an application
 * head, have their quantity to receive set to zero and are marked not modified.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TableList = Veldatix.Torvalix.Shared.Model.Enums.BackendTable;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ProcessingErrorDetailsPageViewModel : BindableBase, IInitialize
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IProcessingErrorRepository _processingErrorRepository;
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IApplicationLineRepository _applicationLineRepository;
        private readonly IProcessingErrorViewModelFactory _processingErrorViewModelFactory;
        private ProcessingErrorViewModel _processingErrorViewModel;

        public ProcessingErrorDetailsPageViewModel(IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, IProcessingErrorRepository processingErrorRepository,
            ISettlementLineRepository settlementLineRepository, IExtensionLineRepository extensionLineRepository,
            IApplicationLineRepository applicationLineRepository,
            IProcessingErrorViewModelFactory processingErrorViewModelFactory)
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _processingErrorRepository = processingErrorRepository;
            _settlementLineRepository = settlementLineRepository;
            _extensionLineRepository = extensionLineRepository;
            _applicationLineRepository = applicationLineRepository;
            _processingErrorViewModelFactory = processingErrorViewModelFactory;
            // resolve reads ProcessingErrorViewModel, which stays unset if Initialize found no Idx
            // parameter.
            ResolveCommand = viewModelEssentials.CommandFactory.CreateCommand(resolve);
        }

        public DelegateCommand ResolveCommand { get; }

        public ProcessingErrorViewModel ProcessingErrorViewModel
        {
            get => _processingErrorViewModel;
            set => SetProperty(ref _processingErrorViewModel, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Without an Idx parameter no view model is created and the page shows nothing.
                if (!parameters.ContainsKey(NavigationParameterNameBase.Idx))
                {
                    return;
                }
                var idx = parameters.GetValue<int?>(NavigationParameterNameBase.Idx);
                var tableData = _processingErrorRepository.GetByIdx(idx);
                ProcessingErrorViewModel = _processingErrorViewModelFactory.GetProcessingErrorViewModel(tableData, _navigationService);
            });
        }

        private void resolve()
        {
            // The table named in the error decides what the correlation id refers to: a line id
            // for the line tables, or an application id for the application head.
            switch (ProcessingErrorViewModel.Entity.Table)
            {
                case TableList.SettlementLine:
                {
                    // If the line no longer exists, nothing is deleted, but the error record is
                    // still removed below.
                    if (_settlementLineRepository.TryGetById(ProcessingErrorViewModel.Entity.CorrelationId, out var obsolete))
                    {
                        _settlementLineRepository.Delete(obsolete);
                    }
                    break;
                }
                case TableList.ExtensionLine:
                {
                    if (_extensionLineRepository.TryGetById(ProcessingErrorViewModel.Entity.CorrelationId, out var obsolete))
                    {
                        _extensionLineRepository.Delete(obsolete);
                    }
                    break;
                }
                case TableList.ApplicationHead:
                {
                    // Every line of the application is reset. If the application has no lines,
                    // nothing changes and the error is still removed.
                    var lines = _applicationLineRepository.FindSet(x => x.ApplicationId == ProcessingErrorViewModel.Entity.CorrelationId);
                    foreach (var line in lines)
                    {
                        // The builder collects only the changed properties and the row's idx, and
                        // Modify applies just those. Zero is written as a decimal literal.
                        var updaterInfo = UpdaterBuilder.GetUpdater(line)
                            .SetProperty(nameof(ApplicationLine.QuantityToReceive), 0m)
                            .SetProperty(nameof(ApplicationLine.ModificationStatus), ModificationStatus.NotModified)
                            .Build();
                        var idx = updaterInfo.idx;
                        var changedProperties = updaterInfo.changedProperties;
                        _applicationLineRepository.Modify(idx, changedProperties);
                    }
                    break;
                }
                case TableList.ApplicationLine:
                {
                    // A missing application line is skipped in the same way as a missing
                    // settlement line.
                    if (_applicationLineRepository.TryGetById(ProcessingErrorViewModel.Entity.CorrelationId, out var obsolete))
                    {
                        var updaterInfo = UpdaterBuilder.GetUpdater(obsolete)
                            .SetProperty(nameof(ApplicationLine.QuantityToReceive), 0m)
                            .SetProperty(nameof(ApplicationLine.ModificationStatus), ModificationStatus.NotModified)
                            .Build();
                        var idx = updaterInfo.idx;
                        var changedProperties = updaterInfo.changedProperties;
                        _applicationLineRepository.Modify(idx, changedProperties);
                    }
                    break;
                }
                default:
                    // Any other table throws before the error record is deleted or navigation
                    // happens, so that error remains stored.
                    throw new ArgumentOutOfRangeException();
            }
            // Deleting only after the switch means the error disappears only when its branch
            // finishes without an exception.
            _processingErrorRepository.Delete(ProcessingErrorViewModel.Entity);
            // The navigation task is not awaited.
            _navigationService.GoBackAsync();
        }
    }
}
