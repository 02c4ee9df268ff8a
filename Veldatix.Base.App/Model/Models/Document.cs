/*
 * Holds one stored document: its business number, description, file name and type, a thumbnail,
 * size and creation date, local-only blob and version bookkeeping, and a SystemId Guid. Most
 * properties write through SetProperty into a private backing field, while the transmission
 * statuses and content version numbers are plain auto-properties. BecameDirty compares the tracked
 * fields against an original copy to decide whether the record changed. DocumentExtensions trims
 * Description and FileName to the two MaxLength values kept here.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class Document : ModelBase, IBlobContaining, ITransmissionStatus, ISystemId
    {
        #region Refactored Properties
        public Guid? SystemId { get => _systemId; set => SetProperty(ref _systemId, value); }
        #endregion

        #region Model Items
        public string DocumentNo { get => _documentNo; set => SetProperty(ref _documentNo, value); }

        public string Description { get => _description; set => SetProperty(ref _description, value); }

        public string FileName { get => _fileName; set => SetProperty(ref _fileName, value); }

        public string DocumentType { get => _documentType; set => SetProperty(ref _documentType, value); }

        public bool OrientationIsLandscape { get => _orientationIsLandscape; set => SetProperty(ref _orientationIsLandscape, value); }
        
        public bool UseAsThumbnail { get => _useAsThumbnail; set => SetProperty(ref _useAsThumbnail, value); }
        
        /// <summary>
        /// Thumbnail is a byte array, so BecameDirty compares it by reference: assigning a new
        /// array with identical bytes still counts as a change.
        /// </summary>
        public byte[] Thumbnail { get => _thumbnail; set => SetProperty(ref _thumbnail, value); }

        public int FileSizeInBytes  { get => _fileSizeInBytes; set => SetProperty(ref _fileSizeInBytes, value); }
        
        /// <summary>
        /// The setter stores DateTimeToLocal(value) rather than the raw argument, so the value read
        /// back is whatever that conversion returns.
        /// </summary>
        public DateTime CreationDate { get => _creationDate; set => SetProperty(ref _creationDate, DateTimeToLocal(value)); }
        #endregion
        #region Local-Only Items
        public int? BlobIdx { get => _blobIdx; set => SetProperty(ref _blobIdx, value); }
        public int MajorVersion { get => _majorVersion; set => SetProperty(ref _majorVersion, value); }
        public int MinorVersion { get => _minorVersion; set => SetProperty(ref _minorVersion, value); }
        /// <summary>
        /// TransmissionStatus, ContentsTransmissionStatus and the two Content version numbers
        /// bypass SetProperty and are not among the fields BecameDirty compares.
        /// </summary>
        public TransmissionStatus TransmissionStatus { get; set; }
        public TransmissionStatus ContentsTransmissionStatus { get; set; }
        public int ContentMajorVersion { get; set; }
        public int ContentMinorVersion { get; set; }
        #endregion

        #region Non-TIM Items

        public string Subsite { get => _subsite; set => SetProperty(ref _subsite, value); }

        public string ContactNo { get => _contactNo; set => SetProperty(ref _contactNo, value); }
        public string Guid { get => _guid; set => SetProperty(ref _guid, value); }
        public bool IsReadByUser { get => _isReadByUser; set => SetProperty(ref _isReadByUser, value); }

        #endregion

        #region Non-Model Items

        /// <summary>
        /// Both limits are fixed at 50 characters and are read by TruncateDescriptionToMaxLength
        /// and TruncateFileNameToMaxLength.
        /// </summary>
        public int DescriptionMaxLength { get; } = 50;

        public int FileNameMaxLength { get; } = 50;

        /// <summary>
        /// ParentNo simply mirrors DocumentNo. [Ignore] keeps it out of the SQLite table mapping
        /// and JsonIgnore keeps it out of Newtonsoft.Json output.
        /// </summary>
        [Ignore]
        [Newtonsoft.Json.JsonIgnore]
        public string ParentNo => DocumentNo;

        #endregion

        private string _documentNo;
        private string _description;
        private string _fileName;
        private string _documentType;
        private bool _orientationIsLandscape;
        private bool _useAsThumbnail;
        private byte[] _thumbnail;
        private int _fileSizeInBytes;
        private DateTime _creationDate;
        private int? _blobIdx;
        private int _majorVersion;
        private int _minorVersion;
        
        private string _subsite;
        private string _contactNo;
        private string _guid;
        private bool _isReadByUser;
        private Guid? _systemId;

        /// <summary>
        /// The check stops at the first differing field, so OtherwiseBecameDirty runs only when all
        /// sixteen listed fields match. IsReadByUser is not in the list.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            Document document = CastOrThrow<Document>(original);
            return SystemId != document.SystemId || DocumentNo != document.DocumentNo || Description != document.Description ||
                FileName != document.FileName || DocumentType != document.DocumentType || OrientationIsLandscape != document.OrientationIsLandscape ||
                UseAsThumbnail != document.UseAsThumbnail || Thumbnail != document.Thumbnail || FileSizeInBytes != document.FileSizeInBytes ||
                CreationDate != document.CreationDate || BlobIdx != document.BlobIdx || MajorVersion != document.MajorVersion ||
                MinorVersion != document.MinorVersion || Subsite != document.Subsite || ContactNo != document.ContactNo ||
                Guid != document.Guid || OtherwiseBecameDirty(document);
        }
    }
}
