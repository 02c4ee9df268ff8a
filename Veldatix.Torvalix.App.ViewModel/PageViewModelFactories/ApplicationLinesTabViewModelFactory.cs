/*
 * Builds ApplicationLinesTabViewModel instances by combining five services injected into the
 * factory once with arguments given on each call: the caller's navigation service, an optional
 * application id and an edit flag. The factory keeps no state beyond those references, so every
 * view model it returns receives the same repository, line-factory and event-subscriber objects.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
   public class ApplicationLinesTabViewModelFactory : IApplicationLinesTabViewModelFactory
   {
      private readonly IViewModelEssentials _viewModelEssentials;
      private readonly IApplicationRepository _applicationRepository;
      private readonly IApplicationLineRepository _applicationLineRepository;
      private readonly IApplicationLineViewModelFactory _applicationLineViewModelFactory;
      private readonly IEventSubscriber _eventSubscriber;

      /// <summary>
      /// Only stores the references; nothing is checked for null or resolved here, so a missing
      /// dependency is passed on unchanged to every view model built.
      /// </summary>
      public ApplicationLinesTabViewModelFactory(IViewModelEssentials viewModelEssentials,
                                                 IApplicationRepository applicationRepository,
                                                 IApplicationLineRepository applicationLineRepository,
                                                 IApplicationLineViewModelFactory applicationLineViewModelFactory,
                                                 IEventSubscriber eventSubscriber)
      {
         _viewModelEssentials = viewModelEssentials;
         _applicationRepository = applicationRepository;
         _applicationLineRepository = applicationLineRepository;
         _applicationLineViewModelFactory = applicationLineViewModelFactory;
         _eventSubscriber = eventSubscriber;
      }

      /// <summary>
      /// Creates a new view model on every call and never caches one. applicationId may be null and
      /// isEditable is passed through as given; arguments reach the constructor by position, so
      /// their order must match it.
      /// </summary>
      public ApplicationLinesTabViewModel GetApplicationLinesTabViewModel(INavigationService navigationService, 
                                                                          Guid? applicationId, 
                                                                          bool isEditable)
      {
         return new ApplicationLinesTabViewModel(_viewModelEssentials, 
                                                 navigationService, 
                                                 _applicationRepository,
                                                 _applicationLineRepository,
                                                 _applicationLineViewModelFactory, 
                                                 _eventSubscriber,
                                                 applicationId, 
                                                 isEditable);
      }
   }
}
