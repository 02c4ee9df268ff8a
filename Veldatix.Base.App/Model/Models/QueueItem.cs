/*
 * Describes one queued item with the same eighteen SetProperty-backed properties as
 * HighPrioQueueItem: related entity index, Guid and name, command and optional JSON payload,
 * transaction and correlation ids, sequence number, timestamps and error details, plus an
 * untracked QueueType. The two types share only ModelBase and IQueueItem, so an instance of one is
 * never an instance of the other, and BecameDirty here compares against another QueueItem.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class QueueItem : ModelBase, IQueueItem
    {
        public int RelatedEntityIdx { get => _relatedEntityIdx; set => SetProperty(ref _relatedEntityIdx, value); }
        public Guid? RelatedEntityId { get => _relatedEntityId; set => SetProperty(ref _relatedEntityId, value); }
        public string TransactionId { get => _transactionId; set => SetProperty(ref _transactionId, value); }
        public string Description { get => _description; set => SetProperty(ref _description, value); }
        public string CompanyName { get => _companyName; set => SetProperty(ref _companyName, value); }
        public string Command { get => _command; set => SetProperty(ref _command, value); }
        public string RelatedEntityName { get => _relatedEntityName; set => SetProperty(ref _relatedEntityName, value); }
        /// <summary>
        /// Non-nullable, so CorrelationId reads Guid.Empty on a fresh instance. The string-typed
        /// Guid property further down is a separate value.
        /// </summary>
        public Guid CorrelationId { get => _correlationId; set => SetProperty(ref _correlationId, value); }
        public string PrimaryKey { get => _primaryKey; set => SetProperty(ref _primaryKey, value); }
        public int SequenceNo { get => _sequenceNo; set => SetProperty(ref _sequenceNo, value); }
        /// <summary>
        /// Written through DateTimeToLocal, so the stored CreationDate is that method's result for
        /// the assigned value.
        /// </summary>
        public DateTime CreationDate { get => _creationDate; set => SetProperty(ref _creationDate, DateTimeToLocal(value)); }
        public string Guid { get => _guid; set => SetProperty(ref _guid, value); }
        public bool IsTransactionPart { get => _isTransactionPart; set => SetProperty(ref _isTransactionPart, value); }
        public string Json { get => _json; set => SetProperty(ref _json, value); }
        public bool UseJson { get => _useJson; set => SetProperty(ref _useJson, value); }
        public int ErrorCount { get => _errorCount; set => SetProperty(ref _errorCount, value); }

        /// <summary>
        /// NextTry is nullable and is likewise converted by DateTimeToLocal before SetProperty
        /// stores it.
        /// </summary>
        public DateTime? NextTry { get => _nextTry; set => SetProperty(ref _nextTry, DateTimeToLocal(value)); }
        public string LastErrorMessage { get => _lastErrorMessage; set => SetProperty(ref _lastErrorMessage, value); }
        
        /// <summary>
        /// Unlike the other properties, QueueType has no backing field, does not go through
        /// SetProperty, and is left out of BecameDirty.
        /// </summary>
        public QueueType QueueType { get; set; }
        
        private int _relatedEntityIdx;
        private Guid? _relatedEntityId;
        private string _transactionId;
        private string _description;
        private string _companyName;
        private string _command;
        private string _relatedEntityName;
        private Guid _correlationId;
        private string _primaryKey;
        private int _sequenceNo;
        private DateTime _creationDate;
        private string _guid;
        private bool _isTransactionPart;
        private string _json;
        private bool _useJson;
        private int _errorCount;
        private DateTime? _nextTry;
        private string _lastErrorMessage;

        /// <summary>
        /// Evaluation stops at the first mismatch, and OtherwiseBecameDirty runs only after all
        /// eighteen listed values equal the original's. Strings compare by content, and nullable
        /// values treat null against non-null as different.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            QueueItem queueItem = CastOrThrow<QueueItem>(original);
            return RelatedEntityIdx != queueItem.RelatedEntityIdx || RelatedEntityId != queueItem.RelatedEntityId || TransactionId != queueItem.TransactionId ||
                Description != queueItem.Description || CompanyName != queueItem.CompanyName || Command != queueItem.Command ||
                RelatedEntityName != queueItem.RelatedEntityName || CorrelationId != queueItem.CorrelationId || PrimaryKey != queueItem.PrimaryKey ||
                SequenceNo != queueItem.SequenceNo || CreationDate != queueItem.CreationDate || Guid != queueItem.Guid ||
                IsTransactionPart != queueItem.IsTransactionPart || Json != queueItem.Json || UseJson != queueItem.UseJson || ErrorCount != queueItem.ErrorCount ||
                NextTry != queueItem.NextTry || LastErrorMessage != queueItem.LastErrorMessage || OtherwiseBecameDirty(queueItem);
        }
    }
}
