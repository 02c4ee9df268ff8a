/*
 * Describes a document with identifiers, file details, orientation, an optional thumbnail image,
 * size, creation time, version numbers and further identifying strings.
 */
using Veldatix.Base.Shared.ReplicationObject.Enums;
using System;

namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public class Document
    {
        /// <summary>
        /// Two identifiers exist: SystemId is a nullable Guid, while the Guid property below holds
        /// text.
        /// </summary>
        public Guid? SystemId { get; set; }

        public string DocumentNo { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public string DocumentType { get; set; }
        public bool OrientationIsLandscape { get; set; }
        public bool UseAsThumbnail { get; set; }
        public byte[] Thumbnail { get; set; }
        public int FileSizeInBytes { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Nullable, so a document can have no blob index.
        /// </summary>
        public int? BlobIdx { get; set; }
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }

        public string Subsite { get; set; }
        public string ContactNo { get; set; }
        public string Guid { get; set; }
    }
}
