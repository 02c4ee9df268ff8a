/*
 * Looks up DocumentLink rows, which join a parent record to a document through either a Guid key
 * pair (ParentId/DocumentId) or an int key pair (ParentIdx/DocumentIdx). The object-typed
 * overloads pick the key pair from the runtime type of the id passed in. A Guid selects the Id
 * columns, an int selects the Idx columns, null gives an empty answer, and anything else throws
 * ArgumentException. Each TryGet sets its out value to a fresh DocumentLink on a miss, so callers
 * must rely on the bool rather than on a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class DocumentLinkRepository : RepositoryBase<DocumentLink>, IDocumentLinkRepository
    {
        #region || ---------------------- GETTERS ------------------------ ||

        public DocumentLink Get(string parentType, int? parentIdx, int? documentIdx)
        {
            return Get(e => e.ParentType == parentType && e.ParentIdx == parentIdx && e.DocumentIdx == documentIdx);
        }

        /// <summary>
        /// Takes the first match when several links share the key. On a miss it returns false with
        /// a new, empty DocumentLink rather than null.
        /// </summary>
        public bool TryGet(string parentType, int? parentIdx, int? documentIdx, out DocumentLink result)
        {
            result = FindSet(e => e.ParentType == parentType && e.ParentIdx == parentIdx && e.DocumentIdx == documentIdx)
                .FirstOrDefault();
            if (result != null)
                return true;

            result = new DocumentLink();
            return false;
        }

        #endregion

        public DocumentLinkRepository(ISqliteStorage storage) : base(storage)
        {
        }

        /// <summary>
        /// A null parentId returns null here, not an empty sequence, so callers that enumerate the
        /// result must guard against it.
        /// </summary>
        public IEnumerable<DocumentLink> GetFromParent(DocumentParentType parentType, object parentId)
        {
            var documentParentType = parentType.ToString();
            switch (parentId)
            {
                case Guid guid:
                    return FindSet(dl => dl.ParentType == documentParentType && dl.ParentId == guid);
                case int i:
                    return FindSet(dl => dl.ParentType == documentParentType && dl.ParentIdx == i);
                case null:
                    return null;
                default:
                    throw new ArgumentException();
            }
        }

        public IEnumerable<DocumentLink> GetFromParent(DocumentParentType parentType, ModelBase parent)
        {
            switch (parent)
            {
                case ISystemId isystemId:
                    return GetFromParent(parentType, isystemId.SystemId);
                default:
                    // The cast to object routes the call to the object overload, which dispatches
                    // on the runtime value of Idx.
                    return GetFromParent(parentType, (object)parent.Idx);
            }
        }

        /// <summary>
        /// documentId must box the same key type as parentId. The Guid branch unboxes it with
        /// (Guid) and the int branch with (int), so a mismatched pair throws on that cast.
        /// </summary>
        public bool TryGet(string parentType, object parentId, object documentId, out DocumentLink result)
        {
            switch (parentId)
            {
                case Guid guid:
                    result =
                        FindSet(x =>
                                x.ParentType == parentType && x.ParentId == guid && x.DocumentId == (Guid)documentId)
                            .FirstOrDefault();
                    break;
                case int i:
                    result = FindSet(x => x.ParentType == parentType && x.ParentIdx == i && x.DocumentIdx == (int)documentId).FirstOrDefault();
                    break;
                case null:
                    // A null parentId falls through to the miss path below, returning false with
                    // an empty DocumentLink.
                    result = null;
                    break;
                default:
                    throw new ArgumentException();
            }

            if (result != null)
                return true;

            result = new DocumentLink();
            return false;
        }
    }
}
