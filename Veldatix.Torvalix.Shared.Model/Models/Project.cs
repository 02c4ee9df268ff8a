/*
 * A plain project record: number, description and address, last-sent and last-refreshed
 * timestamps, a maintenance and renovation flag, a recording process setting, and plot filters.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class Project
	{
		public Nullable<Guid>                  SystemId;
		public string                               No;
		public string                      Description;
		public string                          Address;
		public string                         PostCode;
		public string                             City;
		public Nullable<DateTime>           LastSentOn;
		public Nullable<DateTime>       LastRefreshedOn;
		public bool              MaintenanceAndRenovation;
		public RecordingProcessBasedOnType RecordingProcessBasedOn;
		public bool PreRecordingBasesOnForecastQuantity;
		/// <summary>
		/// Both plot filters are held as single strings, not as lists.
		/// </summary>
		public string                PlotFilterHouseModels;
		public string                    PlotFilterBlockNos;
	}
}
