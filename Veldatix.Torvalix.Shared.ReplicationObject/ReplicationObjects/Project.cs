/*
 * Carries a project's header: address, send and refresh times, maintenance and renovation settings
 * and plot filter strings.
 */
using System;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class Project
{
    public Guid? SystemId { get; set; }
    public String No { get; set; }
    public String Description { get; set; }
    public String Address { get; set; }
    public String PostCode { get; set; }
    public String City { get; set; }
    /// <summary>
    /// Nullable, so an absent time is null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? LastSentOn { get; set; }
    public DateTime? LastRefreshedOn { get; set; }
    public Boolean MaintenanceAndRenovation { get; set; }
    /// <summary>
    /// Defaults to Plot, the zero member.
    /// </summary>
    public RecordingProcessBasedOnType RecordingProcessBasedOn { get; set; }
    public Boolean PreRecordingBasesOnForecastQuantity { get; set; }
    public String PlotFilterHouseModels { get; set; }
    public String PlotFilterBlockNos { get; set; }
}
