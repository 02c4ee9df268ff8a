/*
 * Records one placement of a document on a linked record, with optional coordinates, a usage kind
 * and change-tracking fields.
 */
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects.Extensions;
using System;

namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public class DocumentUsage
    {
        public Guid? SystemId { get; set; }
        /// <summary>
        /// The same target kind appears again as an int inside LinkIdentifier.
        /// </summary>
        public LinkedToType LinkedToType { get; set; }
        public Guid? LinkedToId { get; set; }
        public Guid? DocumentId { get; set; }

        public DocumentUsageType Usage { get; set; }
        public decimal? PointX { get; set; }
        public decimal? PointY { get; set; }
        public string DocumentNo { get; set; }
        public LinkIdentifier LinkIdentifier { get; set; }
        public ModificationStatus ModificationStatus { get; set; }
        public DateTime LastModified { get; set; }
    }
}
