/*
 * Looks up Cookie records by Name. Get passes a name-equality predicate to the base lookup, and
 * TryGet returns true with the first FindSet match or false with a new empty Cookie, so result is
 * never null.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class CookieRepository : RepositoryBase<Cookie>, ICookieRepository
    {
        public CookieRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public Cookie Get(string name) => Get(e => e.Name == name);

        public bool TryGet(string name, out Cookie result)
        {
            result = FindSet(e => e.Name == name).FirstOrDefault();
            if (result != null)
            {
                return true;
            }
            result = new Cookie();
            return false;
        }
    }
}
