/*
 * Reports one processing error message for a backend table, tagged with project and correlation
 * identifiers.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ProcessingError
	{
		public Nullable<Guid>			ProjectId;
		public Nullable<Guid>			CorrelationId;
		public BackendTable				Table;
		public string					Message;
	}
}
