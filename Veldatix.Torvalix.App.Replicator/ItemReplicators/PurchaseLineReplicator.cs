/*
 * Replaces the stored purchase lines of one project with the lines delivered in an application
 * data composite. When the composite carries no purchase line collection, the method returns
 * before logging or touching storage. Otherwise it logs the incoming count at verbose level,
 * deletes the stored lines whose ProjectId matches the given id, and then inserts the incoming
 * lines.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Microsoft.AppCenter;
using System;
using System.Linq;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class PurchaseLineReplicator : IPurchaseLineReplicator
    {
        private readonly IPurchaseLineRepository _purchaseLineRepository;
        private readonly ILoggerService _loggerService;

        public PurchaseLineReplicator(IPurchaseLineRepository purchaseLineRepository, ILoggerService loggerService)
        {
            _purchaseLineRepository = purchaseLineRepository;
            _loggerService = loggerService;
        }

        public void FlushPurchaseLines(Guid? projectIdRefresh, ApplicationDataComposite applicationDataComposite)
        {
            if (applicationDataComposite.PurchaseLines == null)
                return;

            _loggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation()
                .AddMeasurement("quantity", applicationDataComposite.PurchaseLines.Count)
                .AddMessage("flushPurchaseLines"), LogLevel.Verbose));

            // A non-null but empty collection still reaches this point, so a project sent with
            // zero lines ends up with none stored. The id is wrapped in a one-element array
            // because the lookup takes a set of values.
            var existingPurchaseLines = _purchaseLineRepository.FindSetByField<PurchaseLine, Guid?>("ProjectId", new[] { projectIdRefresh });
            _purchaseLineRepository.DeleteSet(existingPurchaseLines);

            _purchaseLineRepository.InsertSet(applicationDataComposite.PurchaseLines);
        }
    }
}
