using System;
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Services
{
    /// <summary> 
    /// This class contains extension methods used for the generic IList interface. 
    /// </summary> 
    public static class ListExtensions
    {
        /// <summary> 
        /// Indexof method used in IList(Of T) 
        /// </summary> 
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
        {
            // Needed because an extension method can be invoked on a null reference without
            // failing at the call.
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            // Scans in order and stops at the first match, so with duplicates the lowest index
            // wins. An empty list returns -1 without calling predicate.
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                    return i;
            }
            return -1; // -1 means "not found" 
        }
    }
}
