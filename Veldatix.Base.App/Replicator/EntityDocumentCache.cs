/*
 * Pairs one parent model with the documents loaded for it and a Succeeded flag that callers set,
 * which stays false until they do.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using System.Collections.Generic;

namespace Veldatix.Base.App.Replicator
{
    public class EntityDocumentCache<T> where T : ModelBase
    {
        public T Parent { get; }

        public IEnumerable<Document> Docs { get; set; }
        public bool Succeeded = false;
        
        public EntityDocumentCache(T parent)
        {
            Parent = parent;
        }
    }
}
