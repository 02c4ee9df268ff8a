/*
 * Tree contract that only adds enumeration of its T items.
 */
using System.Collections.Generic;

namespace Veldatix.Base.Shared.Model.Services
{
    public interface ITree<T> : IEnumerable<T>
    {
    }
}
