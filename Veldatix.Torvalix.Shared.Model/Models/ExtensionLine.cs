/*
 * Records quantities for one extension on one plot. It holds nullable Guids for the option,
 * project, plot, groups and extension, plus a recording date and three separate nullable
 * quantities for pre-recording, recording and production recording.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ExtensionLine
    {
        public Nullable<Guid> SystemId;
        public Nullable<Guid> OptionId;
        public Nullable<Guid> ProjectId;
        public Nullable<Guid> PlotId;
        public Nullable<Guid> MainGroupId;
        public Nullable<Guid> GroupId;
        public Nullable<Guid> SubGroupId;
        public Nullable<Guid> ExtensionId;
        public string Description;
        public Nullable<DateTime> RecordingDate;
        public Nullable<decimal> PreRecordingQuantity;
        public Nullable<decimal> RecordingQuantity;
        public Nullable<decimal> ProductionRecordingQuantity;
    }
}
