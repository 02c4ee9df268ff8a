/*
 * Small sequence helpers: tree building with the default comparer, null-tolerant checks and
 * conversions, conditional adding with a deferred value, and lazy distinct filtering by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.Shared.Model.Services;
using JetBrains.Annotations;

namespace Veldatix.Base.Shared.Model.Services
{
    public static class EnumerableExtensions
    {
        public static Tree<T> ToTree<T>([NotNull] this IEnumerable<T> enumerable) 
            => new Tree<T>(enumerable);

        public static bool IsNullOrEmpty<T>([CanBeNull] this IEnumerable<T> enumerable) 
            => enumerable == null || !enumerable.Any();

        public static void AddIf<T>(this ICollection<T> collection, bool condition, Func<T> getValue)
        {
            if (condition)
            {
                collection.Add(getValue.Invoke());
            }
        }

        public static HashSet<T> ToHashSet_<T>(this IEnumerable<T> enumerable) => new HashSet<T>(enumerable);

        public static IEnumerable<TSource> DistinctBy_<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                // HashSet.Add returns false on a repeated key, so only the first element per key
                // passes, in source order.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> enumerable) =>
            enumerable ?? Enumerable.Empty<T>();

        public static IList<T> ToListOrSelf<T>(this IEnumerable<T> source) 
            => source == null ? Array.Empty<T>() : source as IList<T> ?? source.ToList();
    }
}
