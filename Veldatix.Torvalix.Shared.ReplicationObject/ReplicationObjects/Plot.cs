/*
 * Carries a plot's address, buyer contacts, house model and block, plus its maintenance and
 * renovation phase and status.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class Plot
{
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public String No { get; set; }
    /// <summary>
    /// Both enums default to their zero members, PreRecording and Open.
    /// </summary>
    public MaintenanceAndRenovationPhaseType MaintenanceAndRenovationPhase { get; set; }
    public MaintenanceAndRenovationStatusType MaintenanceAndRenovationStatus { get; set; }
    public Guid? HouseModelId { get; set; }
    public String BlockNo { get; set; }
    public String Address { get; set; }
    public String PostCode { get; set; }
    public String City { get; set; }
    /// <summary>
    /// Second-buyer fields are separate strings; nothing here requires them to be set alongside the
    /// first buyer.
    /// </summary>
    public String BuyerName { get; set; }
    public String BuyerEmail { get; set; }
    public String SecondBuyerName { get; set; }
    public String SecondBuyerEmail { get; set; }

}
