/*
 * Replaces every stored element of a project with the received elements and logs how many arrived.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class ElementReplicator : IElementReplicator
    {
        private readonly IElementRepository _elementRepository;
        private readonly ILoggerService _loggerService;

        public ElementReplicator(IElementRepository elementRepository, ILoggerService loggerService)
        {
            _elementRepository = elementRepository;
            _loggerService = loggerService;
        }

        public void FlushElements(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // Elements is read here without a null check and before anything is deleted, so it
            // must be set.
            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation()
                                                                   .AddMeasurement("quantity", projectDataComposite.Elements.Count)
                                                                   .AddMessage("flushElements"), LogLevel.Verbose));

            // Every stored element of the project is deleted whatever its modification status.
            // Local changes are not kept, unlike deliveries and document usages.
            var elements = _elementRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            _elementRepository.DeleteSet(elements);
            _elementRepository.InsertSet(projectDataComposite.Elements);
        }
    }
}
